/*
 * Looks up users and groups in the domain through the AccountManagement API: enumerating every
 * user of a context, testing whether a group name resolves, and listing a user's groups in three
 * overloads. Methods without a context parameter open one for the current domain themselves. The
 * others search the context the caller passes and leave it open.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;

namespace System.DirectoryServices
{
    public class ActiveDirectory
    {
        /// <summary>
        /// A blank UserPrincipal used as the query example matches every user account in the
        /// context. Because this is an iterator, the searcher and result set stay open until
        /// enumeration ends or the enumerator is disposed, so the context must outlive the loop.
        /// </summary>
        public static IEnumerable<Principal> GetUsers(PrincipalContext domaincontext)
        {
            UserPrincipal qbeUser = new UserPrincipal(domaincontext);
            using PrincipalSearcher searcher = new PrincipalSearcher(qbeUser);
            using PrincipalSearchResult<Principal> all = searcher.FindAll();
            foreach (var found in all)
                yield return found;
        }


        public static Tuple<bool,string> GroupExists(string groupname)
        {
            // An empty name returns (false, "") without contacting the domain.
            if (groupname == string.Empty) return new Tuple<bool, string>(false, string.Empty);
            using (PrincipalContext domaincontext = new PrincipalContext(ContextType.Domain))
            {
                // A null result means no group matched the name.
                GroupPrincipal group = GroupPrincipal.FindByIdentity(domaincontext, groupname);
                if (group != null) return new Tuple<bool, string>(group != null, group.Name);
                return new Tuple<bool, string>(false, string.Empty);
            }
        }

        public static List<GroupPrincipal> GetGroups(string username, bool getdistributiongroups, PrincipalContext domaincontext)
        {
            List<GroupPrincipal> result = new List<GroupPrincipal>();
            UserPrincipal user = UserPrincipal.FindByIdentity(domaincontext, username);
            if (user != null)
            {
                using PrincipalSearchResult<Principal> groups = getdistributiongroups ? user.GetGroups() : user.GetAuthorizationGroups();
                foreach (Principal p in groups)
                {
                    // Entries that are not GroupPrincipal are skipped. An unknown user gives an
                    // empty list.
                    if (p is GroupPrincipal)
                    {
                        result.Add((GroupPrincipal)p);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Lazy variant: nothing, not even the domain context, is created until enumeration starts.
        /// </summary>
        public static IEnumerable<GroupPrincipal> GetGroups(string username, bool getdistributiongroups)
        {
            
            PrincipalContext domaincontext = new PrincipalContext(ContextType.Domain);
            UserPrincipal user = UserPrincipal.FindByIdentity(domaincontext, username);
            if (user != null)
            {
                using PrincipalSearchResult<Principal> groups = getdistributiongroups ? user.GetGroups() : user.GetAuthorizationGroups();
                foreach (Principal p in groups)
                {
                    if (p is GroupPrincipal)
                    {
                        yield return (GroupPrincipal)p;
                    }
                }
            }
        }
        /// <summary>
        /// Always uses authorization groups, as the other overloads do with the flag false.
        /// </summary>
        public static List<GroupPrincipal> GetGroups(string username)
        {
            List<GroupPrincipal> result = new List<GroupPrincipal>();
            PrincipalContext domaincontext = new PrincipalContext(ContextType.Domain);
            UserPrincipal user = UserPrincipal.FindByIdentity(domaincontext, username);
            if (user != null)
            {
                using PrincipalSearchResult<Principal> groups = user.GetAuthorizationGroups();
                foreach (Principal p in groups)
                {
                    if (p is GroupPrincipal)
                    {
                        result.Add((GroupPrincipal)p);
                    }
                }
            }
            return result;
        }
    }
}
