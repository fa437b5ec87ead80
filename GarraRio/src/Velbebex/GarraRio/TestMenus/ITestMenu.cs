/*
 * Defines a tree of test menu items, each with a key, labels and file paths. The root also carries
 * a language code.
 */
using System.ComponentModel;

namespace Velbebex.GarraRio.TestMenus
{
    public interface ITestMenu : ITestMenuItem
    {
        string LanguageCode { get; set; }
    }

    public interface ITestMenuItem
    {
        /// <summary>
        /// Browsable(false) hides ChildItems from property grids.
        /// </summary>
        [Browsable(false)]
        ITestMenuItem[] ChildItems { get; }

        string Key { get; }

        string Device { get; set; }

        string LabelName { get; set; }

        string GarraRioFile { get; set; }

        string DocumentationFile { get; set; }

        bool IsSeparator { get; }
    }
}
