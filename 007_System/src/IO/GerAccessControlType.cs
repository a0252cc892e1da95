/*
 * German-labelled allow/deny choice whose implicit values 0 and 1 line up with AccessControlType
 * Allow and Deny.
 */
using System.Security.AccessControl;
using System.ComponentModel;

namespace System.IO {
    public enum GerAccessControlType {
        [Description("Zulassen")]
        Zulassen,
        [Description("Verweigern")]
        Verweigern
    }
}
