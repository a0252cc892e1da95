/*
 * Reads and changes the access rules of folders and files. The two readers fetch an ACL with
 * identities as account names and wrap each rule in a Permission. A Permission numbers the rule,
 * casts the framework enums to the Ger enums by value and keeps a folder for later writes. Writers
 * load a folder's ACL, optionally strip the principal's Allow rules, add one new rule and store
 * the ACL back. The string helpers turn rights into comma-joined GetDescription texts, and
 * Directory.HasPermission tests the current Windows user against a folder's rules.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static System.IO.FileSystemPermission;

namespace System.IO
{
    public class FileSystemPermission
    {
        /// <summary>
        /// Yields nothing, rather than throwing, when the ACL cannot be read at all. Because this
        /// is an iterator, the reads run only once enumeration begins.
        /// </summary>
        public static IEnumerable<Permission> GetDirectorySecurity(string dir)
        {
            DirectoryInfo dInfo = new DirectoryInfo(dir);
            System.Security.AccessControl.DirectorySecurity dSecurity;
            System.Security.AccessControl.AuthorizationRuleCollection acl;
            try
            {
                // Asking for all sections includes the audit list, which can fail without extra
                // privileges. The catch below then retries with the default sections only.
                dSecurity = dInfo.GetAccessControl(System.Security.AccessControl.AccessControlSections.All);
                // Both explicit and inherited rules are returned.
                acl = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
            }
            catch (Exception ex)
            {
                try
                {
                    dSecurity = dInfo.GetAccessControl();
                    acl = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                }
                catch (Exception ex2)
                {
                    yield break;
                }
            }

            // IDs start at 0 and follow the order of the rules in the ACL.
            int id = -1;
            foreach (System.Security.AccessControl.FileSystemAccessRule ace in acl)
            {
                id++;
                yield return new Permission(id, dInfo, ace.IdentityReference, ace.AccessControlType, ace.FileSystemRights, ace.InheritanceFlags, ace.IsInherited);
            }
        }
        /// <summary>
        /// Same two-step read as GetDirectorySecurity, for a single file.
        /// </summary>
        public static IEnumerable<Permission> GetFileSecurity(string file)
        {
            FileInfo fInfo = new FileInfo(file);
            System.Security.AccessControl.FileSecurity fSecurity;
            System.Security.AccessControl.AuthorizationRuleCollection acl;
            try
            {
                fSecurity = fInfo.GetAccessControl(System.Security.AccessControl.AccessControlSections.All);
                acl = fSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
            }
            catch (Exception ex)
            {
                try
                {
                    fSecurity = fInfo.GetAccessControl();
                    acl = fSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                }
                catch (Exception ex2)
                {
                    yield break;
                }
            }

            int id = -1;
            foreach (System.Security.AccessControl.FileSystemAccessRule ace in acl)
            {
                id++;
                // The Permission gets the file's parent folder, so Permission.AddFileSystemRights
                // on it changes that folder's ACL, not the file's.
                yield return new Permission(id, fInfo.Directory, ace.IdentityReference, ace.AccessControlType, ace.FileSystemRights, ace.InheritanceFlags, ace.IsInherited);
            }
        }
        /// <summary>
        /// Nothing changes on disk until SetAccessControl. If an earlier step throws, the folder
        /// keeps its old rules.
        /// </summary>
        public void AddFileSystemRights(DirectoryInfo directory, string principal, System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.AccessControlType type, bool resetoldrights = true)
        {
            try
            {
                System.Security.AccessControl.DirectorySecurity acl = directory.GetAccessControl();

                // RemoveAccessRuleAll matches by identity and access type only, so this template
                // removes every Allow rule of the principal whatever its rights. Deny rules stay.
                System.Security.AccessControl.FileSystemAccessRule acesdelete = new System.Security.AccessControl.FileSystemAccessRule(principal, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                if (resetoldrights)
                    acl.RemoveAccessRuleAll(acesdelete);

                // This constructor sets no inheritance flags, so the new rule covers the folder
                // itself and not its children.
                acl.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(principal, rights, type));
                directory.SetAccessControl(acl);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Same steps as the overload above, with the principal given as an IdentityReference.
        /// </summary>
        public void AddFileSystemRights(DirectoryInfo directory, System.Security.Principal.IdentityReference identity, System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.AccessControlType type, bool resetoldrights = true)
        {
            try
            {
                System.Security.AccessControl.DirectorySecurity acl = directory.GetAccessControl();

                System.Security.AccessControl.FileSystemAccessRule acesdelete = new System.Security.AccessControl.FileSystemAccessRule(identity, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                if (resetoldrights)
                    acl.RemoveAccessRuleAll(acesdelete);

                acl.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(identity, rights, type));
                directory.SetAccessControl(acl);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Example: a value printed as "Modify, Synchronize" splits into two names and Synchronize
        /// is dropped. Modify is then parsed as a GerFileSystemRights name, and its GetDescription
        /// text is returned. Every remaining name must exist in GerFileSystemRights, or Enum.Parse
        /// throws.
        /// </summary>
        public static string FileSystemRightsToString(System.Security.AccessControl.FileSystemRights rights)
        {
            return string.Join(", ", rights.ToString().Split(',').Where(r => !r.Contains("Synchronize")).Select(r => (GerFileSystemRights)Enum.Parse(typeof(GerFileSystemRights), r.Replace(" ", ""))).Select(r => r.GetDescription()));
        }
        public static string FileSystemRightsToString(System.Security.AccessControl.FileSystemRights[] rights)
        {
            // A value that held only Synchronize comes back empty and is left out of the joined
            // text.
            return string.Join(", ", rights.Select(r => FileSystemRightsToString(r)).Where(r => r != ""));
        }

        /// <summary>
        /// One access rule as read from an ACL. The framework enums are cast to the Ger enums by
        /// numeric value, so those enums must share the framework's numbers.
        /// </summary>
        public class Permission
        {
            public NTPrincipal Principal { get; }
            public GerAccessControlType Type { get; }
            public GerFileSystemRights Rights { get; }
            public Inheration Inherited { get; }
            public GerInheritance Inheritance { get; }
            public int ID { get; }
            public DirectoryInfo Directory { get; } = null;
            public Permission(int id, DirectoryInfo directory, System.Security.Principal.IdentityReference principal, System.Security.AccessControl.AccessControlType type, System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.InheritanceFlags inheritance, bool inherited)
            {
                this.ID = id;
                this.Directory = directory;
                this.Principal = new NTPrincipal(principal);
                this.Type = ConvertType(type);
                this.Rights = ConvertFileSystemRights(rights);
                // false becomes 0 and true becomes 1 before the cast to Inheration.
                this.Inherited = (Inheration)Convert.ToInt32(inherited);
                this.Inheritance = ConvertInheritance(inheritance);
            }
            /// <summary>
            /// Acts on the stored Directory and on Principal.Name, with the same remove-then-add
            /// steps as the outer AddFileSystemRights.
            /// </summary>
            public void AddFileSystemRights(System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.AccessControlType type, bool resetoldrights = true)
            {
                try
                {
                    System.Security.AccessControl.DirectorySecurity acl = this.Directory.GetAccessControl();

                    System.Security.AccessControl.FileSystemAccessRule acesdelete = new System.Security.AccessControl.FileSystemAccessRule(Principal.Name, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                    if (resetoldrights)
                        acl.RemoveAccessRuleAll(acesdelete);

                    acl.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(Principal.Name, rights, type));
                    this.Directory.SetAccessControl(acl);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
            private GerFileSystemRights ConvertFileSystemRights(System.Security.AccessControl.FileSystemRights fsp)
            {
                return (GerFileSystemRights)fsp;
            }
            private GerAccessControlType ConvertType(System.Security.AccessControl.AccessControlType act)
            {
                return (GerAccessControlType)act;
            }
            private GerInheritance ConvertInheritance(System.Security.AccessControl.InheritanceFlags inheritance)
            {
                return (GerInheritance)inheritance;
            }
            public string FileSystemRightsToString()
            {
                return string.Join(", ", Rights.ToString().Split(',').Where(r => !r.Contains("Synchronize")).Select(r => (GerFileSystemRights)Enum.Parse(typeof(GerFileSystemRights), r.Replace(" ", ""))).Select(r => r.GetDescription()));
            }

            /// <summary>
            /// Labelled strings in a fixed order: ID, account name, SID, access type, rights,
            /// inheritance and the inherited flag. Synchronize is left out of the rights.
            /// </summary>
            public IEnumerable<object> ToObjectArray()
            {
                IEnumerable<GerFileSystemRights> rightslist = Rights.ToString().Split(',').Where(r => !r.Contains("Synchronize")).Select(r => (GerFileSystemRights)Enum.Parse(typeof(GerFileSystemRights), r.Replace(" ", "")));
                IEnumerable<GerInheritance> inheritancelist = Inheritance.ToString().Split(',').Select(i => (GerInheritance)Enum.Parse(typeof(GerInheritance), i.Replace(" ", "")));
                return new object[] { "ID: " + ID.ToString(), "Accountname: " + Principal.Name, "SID: " + Principal.SID, "Berechtigungstyp: " + Type.ToString(), "Zugriff: " + string.Join(", ", rightslist.Select(r => r.GetDescription())), "Anwenden auf: " + string.Join(", ", inheritancelist.Select(i => i.GetDescription())), "Verebung von Unterobjekt: " + Inherited.ToString() };

            }

            /// <summary>
            /// Same seven entries in the same order as ToObjectArray, without labels. ID, Type and
            /// Inherited stay typed values.
            /// </summary>
            public IEnumerable<object> ToObjectArrayOnlyValues()
            {
                IEnumerable<GerFileSystemRights> rightslist = Rights.ToString().Split(',').Where(r => !r.Contains("Synchronize")).Select(r => (GerFileSystemRights)Enum.Parse(typeof(GerFileSystemRights), r.Replace(" ", "")));
                IEnumerable<GerInheritance> inheritancelist = Inheritance.ToString().Split(',').Select(i => (GerInheritance)Enum.Parse(typeof(GerInheritance), i.Replace(" ", "")));
                return new object[] { ID, Principal.Name, Principal.SID, Type, string.Join(", ", rightslist.Select(r => r.GetDescription())), string.Join(", ", inheritancelist.Select(i => i.GetDescription())), Inherited };
            }
            public struct NTPrincipal
            {
                public string Name { get; }
                public string SID { get; }
                /// <summary>
                /// When the name cannot be translated to a SecurityIdentifier, the name is kept and
                /// SID becomes "?".
                /// </summary>
                public NTPrincipal(System.Security.Principal.IdentityReference account)
                {
                    try
                    {
                        Name = account.Value;
                        SID = account.Translate(typeof(System.Security.Principal.SecurityIdentifier)).Value;
                    }
                    catch (Exception ex)
                    {
                        Name = account.Value;
                        SID = "?";
                    }
                }
                public override string ToString()
                {
                    return $"{Name}|{SID}";
                }
            }
            /// <summary>
            /// Lists every public property as a "Name: value" line via reflection. A null value
            /// leaves nothing after the colon.
            /// </summary>
            public string ToString()
            {
                return string.Join("\n", GetType().GetProperties().ToList().Select(prop => prop.Name + ": " + prop.GetValue(this, null)?.ToString()));
            }
        }
        public class Directory
        {
            /// <summary>
            /// Rules for the current user's own SID or one of the user's groups are read in ACL
            /// order: a Deny rule for any requested bit gives false, and one Allow rule granting
            /// every requested bit gives true. An empty path or any error gives false.
            /// </summary>
            public static bool HasPermission(string DirectoryPath, System.Security.AccessControl.FileSystemRights AccessRight)
            {
                if (string.IsNullOrEmpty(DirectoryPath)) return false;

                try
                {
                    // Rules are read as SIDs so they compare directly with the user and group SIDs
                    // of the current token.
                    System.Security.AccessControl.AuthorizationRuleCollection acl = System.IO.Directory.GetAccessControl(DirectoryPath).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
                    using System.Security.Principal.WindowsIdentity currentUser = System.Security.Principal.WindowsIdentity.GetCurrent();
                    foreach (System.Security.AccessControl.FileSystemAccessRule rule in acl)
                    {
                        if (currentUser.Groups.Contains(rule.IdentityReference) || rule.IdentityReference == currentUser.User)
                        {
                            // Windows orders Deny rules before the Allow rules they override.
                            if ((AccessRight & rule.FileSystemRights) != 0 && rule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                                return false;
                            // Example: asking for Read and Write when a rule grants only Read
                            // fails this test, so the loop goes on to the next rule.
                            if ((AccessRight & rule.FileSystemRights) == AccessRight)
                            {
                                if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                                    return true;
                            }
                        }
                    }
                }
                catch
                {
                }
                // Also reached when no rule of the user decides the question.
                return false;
            }
        }
    }
}
