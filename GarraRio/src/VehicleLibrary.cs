/*
 * Keeps one shared in-memory list of vehicle makes, each holding its models, and reads it from or
 * writes it to an XML file. Load throws away the current list and rebuilds it from the file. Save
 * writes the current list in the same element layout, so a saved file loads back to the same makes
 * and models. Each Model keeps a reference to its Make.
 */
using System.Collections.Generic;
using System.Xml;

namespace Velbebex.Common
{
    /// <summary>
    /// The vehicle database: makes and their models, kept in an XML file
    /// (&lt;vehicles&gt;&lt;make name=".."&gt;&lt;model name=".."/&gt;&lt;/make&gt;&lt;/vehicles&gt;).
    /// </summary>
    internal static class VehicleLibrary
    {
        private static readonly List<Make> makes = new List<Make>();

        public static IList<Make> Makes
        {
            // Returns the stored list itself, so adding or removing makes through it changes what
            // Save writes.
            get { return makes; }
        }

        /// <summary>
        /// Replaces the library with the file's makes and models.
        /// </summary>
        public static void Load(string path, bool userFile)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external resources named in the file are not fetched while it
            // loads.
            document.XmlResolver = null;
            document.Load(path);
            // Clearing comes after a successful parse. A file that fails to load throws and leaves
            // the existing makes in place.
            makes.Clear();
            // Only make elements directly under the root element are read, and only model elements
            // directly under each make.
            foreach (XmlElement makeElement in document.DocumentElement.SelectNodes("make"))
            {
                Make make = new Make(makeElement.GetAttribute("name"));
                foreach (XmlElement modelElement in makeElement.SelectNodes("model"))
                {
                    make.Models.Add(new Model(make, modelElement.GetAttribute("name")));
                }
                makes.Add(make);
            }
        }

        public static void Save(string path)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("vehicles");
            document.AppendChild(root);
            foreach (Make make in makes)
            {
                XmlElement makeElement = document.CreateElement("make");
                makeElement.SetAttribute("name", make.Name);
                foreach (Model model in make.Models)
                {
                    XmlElement modelElement = document.CreateElement("model");
                    modelElement.SetAttribute("name", model.Name);
                    makeElement.AppendChild(modelElement);
                }
                root.AppendChild(makeElement);
            }
            // Writes the whole library, replacing any file already at path.
            document.Save(path);
        }

        internal class Make
        {
            public Make(string name)
            {
                Name = name;
                Models = new List<Model>();
            }

            public string Name { get; }

            public List<Model> Models { get; }

            public override string ToString()
            {
                // Returns the name, so a list that holds Make objects shows their names.
                return Name;
            }
        }

        internal class Model
        {
            public Model(Make make, string name)
            {
                Make = make;
                Name = name;
            }

            public Make Make { get; }

            public string Name { get; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
