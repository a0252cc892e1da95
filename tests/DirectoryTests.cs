/*
 * Checks the ActiveDirectory helpers against the seeded directory: listing users, testing for a
 * group, direct and nested group lookup with and without a caller's context, and reading raw
 * attributes. Names sorts the display names, so the order search results arrive in does not
 * matter.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using Xunit;

// Against the directory server of stubs/directory (LDAP_URL) through the AccountManagement stand-in.
// Users root, alice, bob; admins = root, alice; staff = alice, bob; it = admins, bob.
public class DirectoryTests
{
    static string Names(params Principal[] principals) => string.Join(",", principals.Select(p => p.Name).OrderBy(n => n));

    [Fact]
    public void GetUsersListsEveryUser()
    {
        using (var context = new PrincipalContext(ContextType.Domain))
            Assert.Equal("Alice Meyer,Bob Braun,root", Names(ActiveDirectory.GetUsers(context).ToArray()));
    }

    [Theory]
    [InlineData("admins", true, "admins")]
    [InlineData("nobody", false, "")]
    [InlineData("", false, "")]
    public void GroupExists(string name, bool exists, string found)
    {
        // A missing or empty name both give (false, "").
        Assert.Equal(Tuple.Create(exists, found), ActiveDirectory.GroupExists(name));
    }

    [Fact]
    public void GetGroupsGivesDirectOrAlsoNestedGroups()
    {
        using (var context = new PrincipalContext(ContextType.Domain))
        {
            // true gives only direct groups. false also follows nesting, so alice gains it through
            // admins. A user is found by uid or by display name alike.
            Assert.Equal("admins,staff", Names(ActiveDirectory.GetGroups("alice", true, context).ToArray()));
            Assert.Equal("admins,it,staff", Names(ActiveDirectory.GetGroups("Alice Meyer", false, context).ToArray()));
            Assert.Empty(ActiveDirectory.GetGroups("nobody", false, context));
        }
        Assert.Equal("admins", Names(ActiveDirectory.GetGroups("root", true).ToArray()));
        Assert.Equal("admins,it", Names(ActiveDirectory.GetGroups("root", false).ToArray()));
        // Without the flag the answer matches false, the nested lookup.
        Assert.Equal("admins,it", Names(ActiveDirectory.GetGroups("root").ToArray()));
        Assert.Empty(ActiveDirectory.GetGroups("nobody"));
    }

    [Fact]
    public void GetPropertyGivesRawAttributeOrEmpty()
    {
        using (var context = new PrincipalContext(ContextType.Domain))
        {
            Assert.Equal("bob@example.org", UserPrincipal.FindByIdentity(context, "bob").GetProperty("mail"));
            // A group with no mail attribute gives an empty string, not null.
            Assert.Equal(string.Empty, GroupPrincipal.FindByIdentity(context, "it").GetProperty("mail"));
        }
    }
}
