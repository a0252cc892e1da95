/*
 * German-labelled inheritance flags whose values follow InheritanceFlags, with All added as the
 * union of both bits.
 */
using System.Security.AccessControl;
using System.ComponentModel;

namespace System.IO {
    [Flags]
    public enum GerInheritance {
        [Description("Keine")]
        None = 0,
        [Description("Ordner und Unterordner")]
        ContainerInherit = 1,
        [Description("Diesen Ordner und Dateien")]
        ObjectInherit = 2,
        /// <summary>
        /// 1 | 2 = 3, so a flag test for either single bit also matches All.
        /// </summary>
        [Description("Diesen Ordner, Unterordner und Dateien")]
        All = ContainerInherit | ObjectInherit
    }
}
