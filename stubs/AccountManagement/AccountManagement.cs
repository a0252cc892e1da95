// Stands in for System.DirectoryServices.AccountManagement, which Mono lacks: the members the
// project calls, with the declaring and return types its compiled calls name. Users
// (inetOrgPerson) and groups (groupOfNames) come over LDAP from the server that the environment
// variable LDAP_URL names (ldap://host:port/base DN; stubs/directory/start.sh exports it).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Domain = 1 }

    public class PrincipalContext : IDisposable
    {
        const string UserClass = "(objectClass=inetOrgPerson)", GroupClass = "(objectClass=groupOfNames)";
        readonly string url;

        public PrincipalContext(ContextType contextType)
        {
            url = Environment.GetEnvironmentVariable("LDAP_URL");
            if (string.IsNullOrEmpty(url)) throw new InvalidOperationException("LDAP_URL names no directory server.");
        }

        public void Dispose() { }

        internal List<Principal> Search(string filter)
        {
            var result = new List<Principal>();
            using (var root = new DirectoryEntry(url))
            using (var searcher = new DirectorySearcher(root, filter))
                foreach (SearchResult found in searcher.FindAll())
                {
                    Principal p = found.Properties["objectClass"].Contains("groupOfNames") ? (Principal)new GroupPrincipal() : new UserPrincipal(this);
                    p.Context = this;
                    p.Entry = new DirectoryEntry(found.Path);
                    p.Dn = found.Path.Substring(found.Path.IndexOf('/', found.Path.IndexOf("//") + 2) + 1);
                    result.Add(p);
                }
            return result;
        }

        internal static string Escape(string value) =>
            value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");

        internal Principal FindUser(string identity) =>
            Search("(&" + UserClass + "(|(uid=" + Escape(identity) + ")(cn=" + Escape(identity) + ")))").FirstOrDefault();

        internal Principal FindGroup(string identity) => Search("(&" + GroupClass + "(cn=" + Escape(identity) + "))").FirstOrDefault();

        internal List<Principal> Users() => Search(UserClass);

        internal List<Principal> GroupsWithMember(string dn) => Search("(&" + GroupClass + "(member=" + Escape(dn) + "))");
    }

    public abstract class Principal
    {
        internal PrincipalContext Context;
        internal DirectoryEntry Entry;
        internal string Dn;

        string Read(string attribute) => Entry == null ? null : Entry.Properties[attribute].Value as string;

        public string Name => Read("cn");

        public string DisplayName => Read("displayName");

        internal string Mail => Read("mail");

        public object GetUnderlyingObject() => Entry;

        /// <summary>Groups that name this principal as a member.</summary>
        public PrincipalSearchResult<Principal> GetGroups() => new PrincipalSearchResult<Principal>(Context.GroupsWithMember(Dn));
    }

    public class UserPrincipal : Principal
    {
        public UserPrincipal(PrincipalContext context) { Context = context; }

        /// <summary>
        /// This takes the first match and checks only uid or cn, while the library's FindByIdentity
        /// throws MultipleMatchesException on more than one match. Current below looks up the
        /// process user name, where the library resolves the identity the current thread runs
        /// under.
        /// </summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue) => context.FindUser(identityValue) as UserPrincipal;

        /// <summary>The user named like the account this process runs as.</summary>
        public static UserPrincipal Current => FindByIdentity(new PrincipalContext(ContextType.Domain), Environment.UserName);

        public string EmailAddress => Mail;

        /// <summary>Direct groups and, through them, every group they are members of.</summary>
        public PrincipalSearchResult<Principal> GetAuthorizationGroups()
        {
            // Every groupOfNames reached through member links is returned with no check of group
            // kind, while the library gives only security groups.
            var all = new List<Principal>();
            var pending = new Queue<Principal>(new[] { this });
            while (pending.Count > 0)
                foreach (var group in Context.GroupsWithMember(pending.Dequeue().Dn))
                    if (!all.Any(g => g.Dn == group.Dn)) { all.Add(group); pending.Enqueue(group); }
            return new PrincipalSearchResult<Principal>(all);
        }
    }

    public class GroupPrincipal : Principal
    {
        internal GroupPrincipal() { }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue) => context.FindGroup(identityValue) as GroupPrincipal;
    }

    public class PrincipalSearcher : IDisposable
    {
        readonly Principal example;

        public PrincipalSearcher(Principal queryFilter) { example = queryFilter; }

        /// <summary>Every user: the project only searches with an empty UserPrincipal.</summary>
        public PrincipalSearchResult<Principal> FindAll() => new PrincipalSearchResult<Principal>(example.Context.Users());

        public void Dispose() { }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        readonly IEnumerable<T> items;

        internal PrincipalSearchResult(IEnumerable<T> items) { this.items = items; }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }
    }
}
