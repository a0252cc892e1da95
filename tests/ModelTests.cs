/*
 * Round-trips the configuration, app-list, counter, news and ranking models through JSON files
 * with Newtonsoft.Json. The tests check key names, defaults and nested sections. Save serializes a
 * model indented, Write stores raw JSON, and Load reads a file back into a type. The Compare tests
 * check which top-level keys a saved file lacks, and that their errors only appear on enumeration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Models;
using Newtonsoft.Json;
using Xunit;

public class ModelTests : IDisposable
{
    /// <summary>
    /// xunit makes a new instance per test, so each test gets its own folder, and Dispose deletes
    /// it recursively afterwards.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "m008" + Guid.NewGuid().ToString("N"))).FullName;
    public void Dispose() => Directory.Delete(dir, true);

    string Save(string name, object model) => Write(name, JsonConvert.SerializeObject(model, Formatting.Indented));
    string Write(string name, string json) { var f = Path.Combine(dir, name); File.WriteAllText(f, json); return f; }
    static T Load<T>(string file) => JsonConvert.DeserializeObject<T>(File.ReadAllText(file));

    [Fact] // job 31: nested sections, colours, points and int arrays survive a file
    public void MainConfigRoundTrip()
    {
        // Only a few nested values are set. The remaining assertions check that unset values, such
        // as GroupWindow.Action and the default browser, keep their initializers after the round
        // trip.
        var m = new Config.Main
        {
            WebDomains = new[] { "a.test" },
            Colors = new Config.Main.ColorsProperties { Window = new Config.Main.ColorsProperties.WindowProperties { BackColor = Color.FromArgb(1, 2, 3), Border = Color.Red } },
            Sizes = new Config.Main.SizesProperties { Window = new Config.Main.WindowProperties { Radius = 4 }, List = new Config.Main.ListSizeProperties { Border = new Point(2, 3) } },
            Administration = new Config.Main.AdministrationProperties { Accounts = new Config.Main.AdministrationProperties.AccountProperties { Mail = new Config.Main.AdministrationProperties.AccountProperties.MailAccount { SecurePassword = new[] { 7, 8 } } } }
        };
        var r = Load<Config.Main>(Save("main.json", m));
        Assert.Equal("a.test", r.WebDomains.Single());
        // Color equality also compares whether a colour is named, so colours built from ARGB are
        // compared through ToArgb. Color.Red compares equal directly, so named colours come back
        // named.
        Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), r.Colors.Window.BackColor.ToArgb());
        Assert.Equal(Color.Red, r.Colors.Window.Border);
        Assert.Equal(Color.Orange, r.Colors.GroupWindow.Action);
        Assert.Equal(new Point(2, 3), r.Sizes.List.Border);
        Assert.Equal(4, r.Sizes.Window.Radius);
        Assert.Equal(new[] { 7, 8 }, r.Administration.Accounts.Mail.SecurePassword);
        Assert.Equal("Microsoft Edge", r.DefaultWebBrowser);
        Assert.Null(r.Citrix);
        // An explicit null in the file replaces the default. The lowercase key shows the names
        // used in JSON.
        Assert.Null(Load<Config.Main>(Write("null.json", "{\"defaultwebbrowser\":null}")).DefaultWebBrowser);
    }

    [Fact] // job 31: keys missing from a user file keep the initializers, also inside a given section
    public void UserConfigKeepsDefaults()
    {
        var u = Load<Config.User>(Write("user.json", "{\"darkmode\":true,\"deploy\":{\"overwrite\":false},\"window\":{\"size\":\"100, 50\"}}"));
        Assert.True(u.DarkMode);
        Assert.False(u.Deploy.Overwrite);
        Assert.True(u.Deploy.Backup);
        // Size is read from its "100, 50" string form.
        Assert.Equal(new Size(100, 50), u.Window.Size);
        Assert.Equal(0.95, u.Window.Opacity);
        Assert.Equal(55, u.Lists.Menu.Height);
        Assert.Equal("DISPLAY1", u.Screen);
        var back = Load<Config.User>(Save("user2.json", u));
        Assert.Equal(new Size(100, 50), back.Window.Size);
        Assert.Equal(5, back.Apps.Radius.Image);
    }

    [Fact] // job 31: app lists, counters, news and rankings read and written
    public void ListModelsRoundTrip()
    {
        var list = new AppList<App> { Type = AppType.Menu };
        list.Apps.Add(new App { ID = 3, Name = "n", Execute = new[] { new Execute { Command = "c", Args = "a" } }, Created = new DateTime(2020, 1, 2) });
        var l = Load<AppList<App>>(Save("apps.json", list));
        Assert.Equal(AppType.Menu, l.Type);
        Assert.Equal(("n", "a", new DateTime(2020, 1, 2)), (l.Apps[0].Name, l.Apps[0].Execute[0].Args, l.Apps[0].Created));
        // An empty object leaves Type at its default, Favorites.
        Assert.Equal(AppType.Favorites, Load<AppList<App>>(Write("empty.json", "{}")).Type);

        // The JSON names differ from the properties: app_id maps to ID. A missing firstclicked
        // leaves DateTime.MinValue, and a missing admin list comes back empty, not null.
        var c = Load<ClickCounter>(Write("clicks.json", "{\"menu\":[{\"app_id\":1,\"app_name\":\"x\",\"lastclicked\":\"2021-03-04T05:06:07\",\"counts\":5}]}"));
        Assert.Equal((1, 5, new DateTime(2021, 3, 4, 5, 6, 7), DateTime.MinValue), (c.Menu[0].ID, c.Menu[0].Counts, c.Menu[0].LastClicked, c.Menu[0].FirstClicked));
        Assert.Empty(c.Admin);

        var n = Load<NewsFeed>(Save("news.json", new NewsFeed { Name = "n", Enable = true, Begin = new NewsFeed.Date { Day = 1, Month = 2 } }));
        Assert.Equal((true, 1, 2), (n.Enable, n.Begin.Day, n.Begin.Month));
        // End was never set, so it comes back null.
        Assert.Null(n.End);

        var p = Load<Prevalence>(Write("prev.json", "{\"user\":[{\"id\":4,\"clickcounts\":9},{\"id\":5}]}"));
        // A missing clickcounts reads as 0, and a missing menu list is empty.
        Assert.Equal(new[] { (4, 9), (5, 0) }, p.User.Select(a => (a.ID, a.ClickCounts)));
        Assert.Empty(p.Menu);
    }

    [Fact] // job 31: shallow copy: own scalars, shared arrays
    public void AppCopyIsShallow()
    {
        var a = new App { ID = 1, Name = "x", ActiveDirectoryGroups = new[] { "g" } };
        var b = a.Copy();
        b.Name = "y";
        b.ActiveDirectoryGroups[0] = "h";
        // Renaming b does not reach a, but the array is shared, so the write through b shows in a.
        Assert.Equal(("x", 1, "h"), (a.Name, b.ID, a.ActiveDirectoryGroups[0]));
    }

    [Fact] // job 32: top-level keys a saved file lacks; null values count as present, names are case-sensitive
    public void StructureListsMissingKeys()
    {
        var f = Write("u.json", "{\"darkmode\":true,\"screen\":null,\"Deploy\":{},\"lists\":{}}");
        // "screen" is null and still counts as present. "Deploy" is capitalized and does not
        // match, so deploy is listed. "lists" is present, so it is not listed.
        Assert.Equal(new[] { "necessary_click", "prevalence", "autostart_eventlogger", "deploy", "grouplistcolumncount", "delay", "window", "apps" }, Compare.StructureUserConfig(f));
        // Structure<T> yields entries whose PropertyName values are the same keys in the same
        // order.
        Assert.Equal(Compare.StructureUserConfig(f), Compare.Structure<Config.User>(f).Select(a => a.PropertyName));
        // A freshly saved Prevalence contains every key, so nothing is missing.
        Assert.Empty(Compare.StructurePrevalence(Save("p.json", new Prevalence())));
        Assert.Equal(new[] { "citrix", "favorites" }, Compare.StructurePrevalence(Write("p2.json", "{\"menu\":[],\"admin\":[],\"user\":[]}")).Select(a => a.PropertyName));
    }

    [Fact] // job 32: errors come on enumeration: missing file, root not an object
    public void StructureErrorsAreLazy()
    {
        var missing = Compare.Structure<Prevalence>(Path.Combine(dir, "none.json"));
        // The call returns without touching the file; FileNotFoundException comes only when ToList
        // enumerates.
        Assert.Throws<FileNotFoundException>(() => missing.ToList());
        // A root that is an array, not an object, raises JsonReaderException during enumeration.
        Assert.Throws<JsonReaderException>(() => Compare.Structure<Prevalence>(Write("arr.json", "[1]")).ToList());
    }
}
