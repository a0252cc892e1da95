/*
 * Small checks: whether a file can be opened exclusively, whether a path string is well formed and
 * rooted, and whether a date lies between two dates by comparing year, month and day one at a
 * time.
 */
namespace System
{
    public class Verifying
    {        
        /// <summary>
        /// Opening with FileShare.None fails with an IOException while another handle is open, and
        /// that counts as locked. FileNotFoundException is also an IOException, so a missing file
        /// reports true. Other exceptions, such as UnauthorizedAccessException, reach the caller.
        /// </summary>
        public static bool IsFileLocked(System.IO.FileInfo file)
        {
            try
            {
                using (var stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (System.IO.IOException)
            {
                return true;
            }

            //file is not locked
            return false;
        }

        public static bool IsFileLocked(string filepath)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(filepath);
            return IsFileLocked(file);
        }

        public static bool IsValidPath(string path, bool allowRelativePaths = false)
        {
            bool isValid = true;

            try
            {
                // Empty or malformed paths throw here and fall into the catch, which returns false.
                string fullPath = System.IO.Path.GetFullPath(path);

                if (allowRelativePaths)
                {
                    // With allowRelativePaths true, a relative path is judged by its full path
                    // against the working folder, so "a\b" gives true.
                    isValid = System.IO.Path.IsPathRooted(fullPath);
                }
                else
                {
                    // Examples: "C:\a" has root "C:\", trimmed to "C:", so true. "\a" has root
                    // "\", trimmed to empty, so false. "a\b" has no root, so false.
                    string root = System.IO.Path.GetPathRoot(path);
                    isValid = string.IsNullOrEmpty(root.Trim(new char[] { '\\', '/' })) == false;
                }
            }
            catch (Exception ex)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Only Year, Month and Day are read, so the time of day plays no part. Example: month 5,
        /// day 10 of a year, with bounds month 1 day 1 and month 12 day 31 of that year, passes all
        /// three tests. The year matches, 5 lies between 1 and 12, and 10 lies between 1 and 31, so
        /// the result is true.
        /// </summary>
        public static bool BetweenDate(DateTime date, DateTime begindate, DateTime enddate)
        {
            bool isafterorunderyear = (date.Year >= begindate.Year && date.Year <= enddate.Year);
            bool isafterorundermonth = ((isafterorunderyear && date.Month >= begindate.Month)||(date.Month <= begindate.Month && date.Year > begindate.Year))
                && ((isafterorunderyear && date.Month <= enddate.Month) || (date.Month >= enddate.Month && date.Year < enddate.Year));
            bool isafterorunderday = ((date.Day >= begindate.Day && isafterorundermonth)
                || (date.Day <= begindate.Day && (date.Month > begindate.Month || date.Year > begindate.Year)) || (date.Day <= begindate.Day && date.Month < begindate.Month && date.Year >= begindate.Year))
                && ((isafterorundermonth && date.Day <= enddate.Day) || (date.Day >= enddate.Day && (date.Month < enddate.Month || date.Year < enddate.Year) && isafterorunderyear) 
                || (date.Day >= enddate.Day && date.Month > enddate.Month && date.Year <= enddate.Year));
            return isafterorunderyear && isafterorundermonth && isafterorunderday;
        }

        /// <summary>
        /// Same component test as the overload above, with the current local time as the date.
        /// DateTime.Now is read anew for each comparison.
        /// </summary>
        public static bool BetweenDate(DateTime begindate, DateTime enddate)
        {
            bool isafterorunderyear = (DateTime.Now.Year >= begindate.Year && DateTime.Now.Year <= enddate.Year);
            bool isafterorundermonth = ((isafterorunderyear && DateTime.Now.Month >= begindate.Month) || (DateTime.Now.Month <= begindate.Month && DateTime.Now.Year > begindate.Year))
                && ((isafterorunderyear && DateTime.Now.Month <= enddate.Month) || (DateTime.Now.Month >= enddate.Month && DateTime.Now.Year < enddate.Year));
            bool isafterorunderday = ((DateTime.Now.Day >= begindate.Day && isafterorundermonth)
                || (DateTime.Now.Day <= begindate.Day && (DateTime.Now.Month > begindate.Month || DateTime.Now.Year > begindate.Year)) || (DateTime.Now.Day <= begindate.Day && DateTime.Now.Month < begindate.Month && DateTime.Now.Year >= begindate.Year))
                && ((isafterorundermonth && DateTime.Now.Day <= enddate.Day) || (DateTime.Now.Day >= enddate.Day && (DateTime.Now.Month < enddate.Month || DateTime.Now.Year < enddate.Year) && isafterorunderyear)
                || (DateTime.Now.Day >= enddate.Day && DateTime.Now.Month > enddate.Month && DateTime.Now.Year <= enddate.Year));
            return isafterorunderyear && isafterorundermonth && isafterorunderday;
        }
    }
}
