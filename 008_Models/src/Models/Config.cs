/*
 * Defines the shapes of two JSON settings documents that Json.NET maps through the key in each
 * JsonProperty. Main holds shared settings such as domains, Citrix paths, administration accounts,
 * font, colors and sizes, and User holds per-user display and behavior preferences. Every class
 * opts out, so all of its public properties are serialized. User initializes each top-level
 * property, so a new User carries a complete default set, which Compare.StructureUserConfig walks
 * to learn which keys a user file should contain. Most of Main's nested objects have no
 * initializer and stay null when their key is absent.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Models
{
    /// <summary>
    /// Has no members of its own and only scopes the two documents, so callers write Config.Main
    /// and Config.User.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// OptOut serializes every public member unless it is marked JsonIgnore. The file must use
        /// the JsonProperty names, not the C# names.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        public class Main
        {
            [JsonProperty("webdomains")]
            public string[] WebDomains { get; set; }

            [JsonProperty("domainname")]
            public string DomainName { get; set; }

            [JsonProperty("defaultwebbrowser")]
            public string DefaultWebBrowser { get; set; } = "Microsoft Edge";

            [JsonProperty("loggerapppath")]
            public string LoggerAppPath { get; set; }

            [JsonProperty("citrix")]
            public CitrixProperties Citrix { get; set; }

            [JsonProperty("use_ad_groups")]
            public bool UseActiveDirectoryGroups { get; set; }

            [JsonProperty("administration")]
            public AdministrationProperties Administration { get; set; }

            [JsonProperty("font")]
            public string FontFamily { get; set; }

            [JsonProperty("colors")]
            public ColorsProperties Colors { get; set; }

            [JsonProperty("sizes")]
            public SizesProperties Sizes { get; set; }

            /// <summary>
            /// EditorBrowsable Never only hides the type from IntelliSense. It stays public and
            /// serializable, as do the other nested types marked the same way.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class SizesProperties
            {
                /// <summary>
                /// Resolves to Main.WindowProperties, with integer radius and border, not to the
                /// color class of the same name nested in ColorsProperties.
                /// </summary>
                [JsonProperty("window")]
                public WindowProperties Window { get; set; }

                [JsonProperty("list")]
                public ListSizeProperties List { get; set; }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class WindowProperties
            {
                [JsonProperty("radius")]
                public int Radius { get; set; }

                [JsonProperty("border")]
                public int Border { get; set; }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class ListSizeProperties
            {
                [JsonProperty("border")]
                public Point Border { get; set; }
            }

            /// <summary>
            /// Keeps the app radius as a single integer, whereas User.AppsProperties splits its
            /// radius into a button value and an image value.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class AppProperties
            {
                [JsonProperty("radius")]
                public int Radius { get; set; }

                [JsonProperty("margin")]
                public int Margin { get; set; }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class CitrixProperties
            {
                [JsonProperty("xmlnodes")]
                public string XMLNodes { get; set; }

                [JsonProperty("icons")]
                public string Icons { get; set; }

                [JsonProperty("icaselfservice")]
                public string ICASelfService { get; set; }

                [JsonProperty("appslocation")]
                public string AppsLocation { get; set; }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class AdministrationProperties
            {
                [JsonProperty("remote_frontend_update")]
                public bool RemoteFrontEndUpdate { get; set; }

                [JsonProperty("ad_group")]
                public string ActiveDirectoryGroup { get; set; }

                [JsonProperty("accounts")]
                public AccountProperties Accounts { get; set; }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class AccountProperties
                {
                    /// <summary>
                    /// Reached in the file as administration.accounts.mailaccount, and the admin
                    /// login as administration.accounts.adminlogin.
                    /// </summary>
                    [JsonProperty("mailaccount")]
                    public MailAccount Mail { get; set; }

                    [JsonProperty("adminlogin")]
                    public AdminLogin Login { get; set; }

                    [EditorBrowsable(EditorBrowsableState.Never)]
                    [JsonObject(MemberSerialization.OptOut)]
                    public class MailAccount
                    {
                        [JsonProperty("host")]
                        public string Host { get; set; }

                        [JsonProperty("sslport")]
                        public int SSLPort { get; set; }

                        [JsonProperty("username")]
                        public string UserName { get; set; }

                        /// <summary>
                        /// The password is held as an array of integers rather than a string, here
                        /// and in AdminLogin alike.
                        /// </summary>
                        [JsonProperty("securepassword")]
                        public int[] SecurePassword { get; set; }

                        [JsonProperty("mailmessage")]
                        public MailMessageProperties MailMessage { get; set; }

                        [EditorBrowsable(EditorBrowsableState.Never)]
                        [JsonObject(MemberSerialization.OptOut)]
                        public class MailMessageProperties
                        {
                            [JsonProperty("to")]
                            public string To { get; set; }

                            [JsonProperty("from")]
                            public FromProperties From { get; set; }

                            [EditorBrowsable(EditorBrowsableState.Never)]
                            [JsonObject(MemberSerialization.OptOut)]
                            public class FromProperties
                            {
                                /// <summary>
                                /// Sender data sits two levels deeper, so its path is
                                /// administration.accounts.mailaccount.mailmessage.from.address.
                                /// </summary>
                                [JsonProperty("address")]
                                public string Address { get; set; }

                                [JsonProperty("displayname")]
                                public string DisplayName { get; set; }
                            }
                        }
                    }
                    [EditorBrowsable(EditorBrowsableState.Never)]
                    [JsonObject(MemberSerialization.OptOut)]
                    public class AdminLogin
                    {
                        [JsonProperty("securepassword")]
                        public int[] SecurePassword { get; set; }
                    }
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class ColorsProperties
            {
                /// <summary>
                /// Color is a struct without an initializer here, so each color left out of the
                /// file reads as Color.Empty.
                /// </summary>
                [JsonProperty("loadinganimation")]
                public LoadingAnimationColorProperties LoadingAnimation { get; set; }

                [JsonProperty("list")]
                public ListColorProperties List { get; set; }

                /// <summary>
                /// Inside ColorsProperties this name resolves to the nested color class, not to
                /// Main.WindowProperties used by Sizes.
                /// </summary>
                [JsonProperty("window")]
                public WindowProperties Window { get; set; }

                [JsonProperty("groupwindow")]
                public WindowProperties GroupWindow { get; set; } = new WindowProperties();

                [JsonProperty("apps")]
                public AppsProperties Apps { get; set; }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class LoadingAnimationColorProperties
                {
                    [JsonProperty("dot1")]
                    public Color Dot1 { get; set; }

                    [JsonProperty("dot2")]
                    public Color Dot2 { get; set; }

                    [JsonProperty("dot3")]
                    public Color Dot3 { get; set; }

                    [JsonProperty("dot4")]
                    public Color Dot4 { get; set; }
                }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class ListColorProperties
                {
                    [JsonProperty("border")]
                    public Color Border { get; set; }
                }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class WindowProperties
                {
                    [JsonProperty("backcolor")]
                    public Color BackColor { get; set; }

                    [JsonProperty("titlebarbackcolor")]
                    public Color TitlebarBackColor { get; set; }

                    [JsonProperty("border")]
                    public Color Border { get; set; }

                    [JsonProperty("action")]
                    public Color Action { get; set; } = Color.Orange;
                }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class AppsProperties
                {
                    /// <summary>
                    /// Default and Hover share one class, so both states carry the same four colors
                    /// and differ only in their values.
                    /// </summary>
                    [JsonProperty("default")]
                    public ColorsAppsProperties Default { get; set; }

                    [JsonProperty("hover")]
                    public ColorsAppsProperties Hover { get; set; }

                    [EditorBrowsable(EditorBrowsableState.Never)]
                    [JsonObject(MemberSerialization.OptOut)]
                    public class ColorsAppsProperties
                    {
                        [JsonProperty("backcolor")]
                        public Color BackColor { get; set; }

                        [JsonProperty("forecolor")]
                        public Color ForeColor { get; set; }

                        [JsonProperty("border")]
                        public Color Border { get; set; }

                        [JsonProperty("image")]
                        public Color Image { get; set; }
                    }
                }
            }
        }

        //User Configuration file
        [JsonObject(MemberSerialization.OptOut)]
        public class User
        {
            /// <summary>
            /// Each Description holds German help text for its setting. Every property below has an
            /// initializer, so a User built with new is a full default configuration.
            /// </summary>
            [Description("Soll der EVTAVELTask im Dark Mode dargestellt werden")]
            [JsonProperty("darkmode")]
            public bool DarkMode { get; set; } = false;

            [Description("Bestimmt, ob zum Einblenden des EVTAVEL-Task ein Klick benötigt wird. Verhindert das der EVTAVEL-Task beim berühren des oberen Bildschirmrands eingeblendet wird")]
            [JsonProperty("necessary_click")]
            public bool NecessaryClick { get; set; } = false;

            [Description("Bestimmt, ob bei der Sortierung der Apps nach Beliebtheit, oder Name vorgegangen wird")]
            [JsonProperty("prevalence")]
            public bool Prevalence { get; set; } = false;

            [Description("Bestimmt, ob die Ereiginisanzeige zur Fehleranalyse beim start des EVTAVEL-Task mitgestartet werden soll")]
            [JsonProperty("autostart_eventlogger")]
            public bool ErrorHandle { get; set; } = false;

            [Description("Bestimmt, wie beim Programmstart mit den benutzerdefinierten Dateien umgegangen werden soll")]
            [JsonProperty("deploy")]
            public DeployProperties Deploy { get; set; } = new DeployProperties { Backup = true, Overwrite = true };

            [Description("Bestimmt beim Öffnen einer App-Gruppe, wie viele Apps in einer Zeile angezeigt werden sollen, bis in die nächste Zeile umgebrochen werden soll")]
            [JsonProperty("grouplistcolumncount")]
            public int GroupListColumnCount { get; set; } = 3;

            [Description("Definiert den Bildschirm, auf dem der EVTAVEL-Task dargestellt werden soll")]
            [JsonProperty("screen")]
            public string Screen { get; set; } = "DISPLAY1";

            [Description("Definiert die Wartezeiten und Geschwindigkeit des Ein- und Ausblendprozesses des EVTAVEL-Tasks")]
            [JsonProperty("delay")]
            public DelayProperties Delay { get; set; } = new DelayProperties { Hide = 0.5f, Show = 0.5f, Speed = 70 };

            [Description("Stellt den EVTAVEL-Task nach den gewünschten Eigenschaften dar")]
            [JsonProperty("window")]
            public WindowProperties Window { get; set; } = new WindowProperties { FontSize = 9f, Opacity = 0.95, Size = new Size(940, 420) };

            [Description("Stellt die Apps nach den gewünschten Eigenschaften dar")]
            [JsonProperty("apps")]
            public AppsProperties Apps { get; set; } = new AppsProperties { Border = 0, Margin = 3, Size = new Size(140, 35), ImageOnly = false, Radius = new AppsProperties.RadiusProperties { Button = 3, Image = 5 } };

            [Description("Stellt die Listen nach den gewünschten Eigenschaften dar")]
            [JsonProperty("lists")]
            public ListsProperties Lists { get; set; } = new ListsProperties { Admin = new ListProperties { Grouping = true, Height = 100, Show = false }, Citrix = new ListProperties { Grouping = true, Height = 100, Show = false }, Favorites = new ListProperties { Grouping = true, Height = 55, Show = true }, Menu = new ListProperties { Grouping = true, Height = 55, Show = true }, User = new ListProperties { Grouping = true, Height = 100, Show = true } };

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class DeployProperties
            {
                [JsonProperty("overwrite")]
                public bool Overwrite { get; set; }

                [JsonProperty("backup")]
                public bool Backup { get; set; }

                public override string ToString()
                {
                    // Reflects over the public properties and writes one Name: value line each, so
                    // added properties show up without edits here. The User default gives
                    // Overwrite: True and Backup: True, in GetProperties order, which is not
                    // guaranteed to match declaration order. A null value leaves nothing after the
                    // colon.
                    return string.Join("\n", GetType().GetProperties().Select(property => $"{property.Name}: {property.GetValue(this)?.ToString()}"));
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class DelayProperties
            {
                [JsonProperty("speed")]
                public int Speed { get; set; }

                [JsonProperty("show")]
                public float Show { get; set; }

                [JsonProperty("hide")]
                public float Hide { get; set; }

                public override string ToString()
                {
                    // Uses the same reflective format. Float text follows the current culture, so
                    // the default Show prints as 0.5 under an English culture but as 0,5 under a
                    // German one.
                    return string.Join("\n", GetType().GetProperties().Select(property => $"{property.Name}: {property.GetValue(this)?.ToString()}"));
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class ListsProperties
            {
                [JsonProperty("menu")]
                public ListProperties Menu { get; set; }

                [JsonProperty("citrix")]
                public ListProperties Citrix { get; set; }

                [JsonProperty("favorites")]
                public ListProperties Favorites { get; set; }

                [JsonProperty("admin")]
                public ListProperties Admin { get; set; }

                [JsonProperty("user")]
                public ListProperties User { get; set; }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class WindowProperties
            {
                [JsonProperty("size")]
                public Size Size { get; set; }

                /// <summary>
                /// The key font here holds a numeric size, whereas the font key in Main holds a
                /// family name.
                /// </summary>
                [JsonProperty("font")]
                public float FontSize { get; set; }

                [JsonProperty("opacity")]
                public double Opacity { get; set; }

                [JsonProperty("actionregionheight")]
                public int ActionRegionHeight { get; set; } = 3;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class AppsProperties
            {
                [JsonProperty("imageonly")]
                public bool ImageOnly { get; set; }

                [JsonProperty("border")]
                public int Border { get; set; }

                [JsonProperty("size")]
                public Size Size { get; set; }

                [JsonProperty("margin")]
                public int Margin { get; set; }

                [JsonProperty("radius")]
                public RadiusProperties Radius { get; set; }

                [EditorBrowsable(EditorBrowsableState.Never)]
                [JsonObject(MemberSerialization.OptOut)]
                public class RadiusProperties
                {
                    [JsonProperty("button")]
                    public int Button { get; set; }

                    [JsonProperty("image")]
                    public int Image { get; set; }
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [JsonObject(MemberSerialization.OptOut)]
            public class ListProperties
            {
                /// <summary>
                /// These defaults apply only where a ListProperties is created without explicit
                /// values, since User's initializer sets all three for every list.
                /// </summary>
                [JsonProperty("height")]
                public int Height { get; set; } = 96;

                [JsonProperty("show")]
                public bool Show { get; set; } = false;

                [JsonProperty("grouping")]
                public bool Grouping { get; set; } = false;
            }

            public override string ToString()
            {
                // Deploy and Delay print their own multi-line text, so the result has more lines
                // than User has properties. Window, Apps and Lists have no override and print
                // their type name, for example Models.Config+User+WindowProperties. A plain value
                // gives a single line such as GroupListColumnCount: 3.
                return string.Join("\n", GetType().GetProperties().Select(property => $"{property.Name}: {property.GetValue(this)?.ToString()}"));
            }
        }
    }
}
