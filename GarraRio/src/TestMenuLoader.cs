/*
 * Loads a test menu XML file together with sibling satellite files, keyed by an extra dot segment
 * in their names. When file links are followed, includefile references are replaced by the
 * menuitems of the referenced menus, recursively. Each included menu's satellites are merged into
 * the caller's dictionary by key. Includes that cannot be loaded have their enclosing element
 * dropped instead of raising an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

internal class TestMenuLoader : IDocumentLoader
{
	public TestMenuLoader(bool followFileLinks)
	{
		this.followFileLinks = followFileLinks;
	}

	public XmlDocument Load(string filePath, out Dictionary<string, XmlDocument> satellites)
	{
		// Set once per Load, so includes nested at any depth fall back to the top-level menu's
		// directory, not their own.
		this.baseDirectory = new FileInfo(filePath).DirectoryName;
		XmlDocument xmlDocument = this.LoadDocument(filePath, out satellites);
		if (xmlDocument == null)
		{
			throw new InvalidDataException(string.Format("Error Loading test menu {0}.", filePath));
		}
		if (this.followFileLinks)
		{
			this.ResolveIncludes(xmlDocument, satellites);
		}
		return xmlDocument;
	}

	private XmlDocument LoadDocument(string filePath, out Dictionary<string, XmlDocument> satDocs)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		if (!File.Exists(filePath))
		{
			filePath = Path.Combine(this.baseDirectory, filePath);
		}
		if (!File.Exists(filePath))
		{
			Log.Write(TraceLevel.Warning, string.Format("TestMenu load error: File: {0} not found", filePath));
			satDocs = null;
			return null;
		}
		using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			try
			{
				xmlDocument.Load(fileStream);
			}
			catch (XmlException)
			{
				Log.Write(TraceLevel.Warning, string.Format("TestMenu load error: File: {0}, the xml was not valid.", filePath));
				satDocs = null;
				return null;
			}
		}
		satDocs = new Dictionary<string, XmlDocument>();
		FileInfo fileInfo = new FileInfo(filePath);
		// For "menu.xml" the pattern becomes "menu.*.xml", so "menu.de.xml" is picked up and
		// stored under "de", the second dot-separated part of its name.
		FileInfo[] files = fileInfo.Directory.GetFiles(fileInfo.Name.Replace(".", ".*."));
		foreach (FileInfo fileInfo2 in files)
		{
			using (FileStream fileStream2 = File.Open(fileInfo2.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlDocument xmlDocument2 = new XmlDocument();
				xmlDocument2.XmlResolver = null;
				try
				{
					xmlDocument2.Load(fileStream2);
					satDocs.Add(fileInfo2.Name.Split(new char[]
					{
						'.'
					})[1], xmlDocument2);
				}
				catch (XmlException)
				{
					Log.Write(TraceLevel.Warning, string.Format("TestMenu load error: File: {0}, the xml was not valid.", filePath));
					// One malformed satellite discards the whole result, including the main
					// document that already loaded, and the warning names the main file.
					satDocs = null;
					return null;
				}
			}
		}
		return xmlDocument;
	}

	private void ResolveIncludes(XmlDocument testMenuXmlDocument, IDictionary<string, XmlDocument> satelliteXmlDocuments)
	{
		Dictionary<XmlNode, XmlElement> dictionary = new Dictionary<XmlNode, XmlElement>();
		List<XmlElement> list = new List<XmlElement>();
		List<Dictionary<string, XmlDocument>> list2 = new List<Dictionary<string, XmlDocument>>();
		XmlNodeList elementsByTagName = testMenuXmlDocument.GetElementsByTagName("testmenu");
		if (elementsByTagName.Count != 1)
		{
			return;
		}
		XmlNodeList elementsByTagName2 = ((XmlElement)elementsByTagName[0]).GetElementsByTagName("includefile");
		IEnumerator enumerator = elementsByTagName2.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				XmlElement xmlElement = (XmlElement)enumerator.Current;
				Dictionary<string, XmlDocument> item;
				XmlDocument xmlDocument = this.LoadDocument(xmlElement.ChildNodes[0].Value, out item);
				if (xmlDocument == null)
				{
					list.Add(xmlElement);
				}
				else
				{
					XmlNodeList elementsByTagName3 = xmlDocument.GetElementsByTagName("testmenu");
					if (elementsByTagName3.Count != 1)
					{
						list.Add(xmlElement);
					}
					else
					{
						foreach (object obj in elementsByTagName3[0].ChildNodes)
						{
							XmlNode xmlNode = (XmlNode)obj;
							if (xmlNode.Name == "menuitem")
							{
								// Each menuitem of the included menu is keyed to the element
								// enclosing the includefile, which serves as the insertion point;
								// several items can share one placeholder.
								dictionary.Add(xmlNode, (XmlElement)xmlElement.ParentNode);
							}
						}
						// One satellite set is added per include, so its companion content is
						// merged once however many items it holds.
						list2.Add(item);
						// Resolves the included menu's own includes and merges their satellites
						// into item, which is already queued above for merging here.
						this.ResolveIncludes(xmlDocument, item);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		foreach (XmlElement xmlElement2 in list)
		{
			XmlNode parentNode = xmlElement2.ParentNode;
			parentNode.ParentNode.RemoveChild(parentNode);
		}
		foreach (KeyValuePair<XmlNode, XmlElement> keyValuePair in dictionary)
		{
			// ImportNode deep-copies each item into this document, and inserting before the
			// placeholder keeps it in place until the placeholder is removed.
			keyValuePair.Value.ParentNode.InsertBefore(testMenuXmlDocument.ImportNode(keyValuePair.Key, true), keyValuePair.Value);
		}
		// The HashSet removes each shared placeholder once, since after the first removal it has
		// no parent to remove it from.
		foreach (XmlElement placeholder in new HashSet<XmlElement>(dictionary.Values))
		{
			placeholder.ParentNode.RemoveChild(placeholder);
		}
		foreach (Dictionary<string, XmlDocument> dictionary2 in list2)
		{
			foreach (KeyValuePair<string, XmlDocument> keyValuePair2 in dictionary2)
			{
				// A satellite key new to the caller gets a fresh document with an empty testmenu
				// root to receive the merged children.
				if (!satelliteXmlDocuments.ContainsKey(keyValuePair2.Key))
				{
					XmlDocument xmlDocument2 = new XmlDocument();
					XmlElement newChild = xmlDocument2.CreateElement("testmenu");
					xmlDocument2.AppendChild(newChild);
					satelliteXmlDocuments.Add(keyValuePair2.Key, xmlDocument2);
				}
				XmlDocument xmlDocument3 = satelliteXmlDocuments[keyValuePair2.Key];
				XmlNode xmlNode2 = xmlDocument3.GetElementsByTagName("testmenu")[0];
				XmlNode xmlNode3 = keyValuePair2.Value.GetElementsByTagName("testmenu")[0];
				// All child nodes of the included satellite's testmenu are appended, not only
				// menuitems, after any content already there.
				foreach (object obj2 in xmlNode3.ChildNodes)
				{
					XmlNode newChild2 = (XmlNode)obj2;
					XmlNode newChild3 = xmlDocument3.ImportNode(newChild2, true);
					xmlNode2.AppendChild(newChild3);
				}
			}
		}
	}

	private readonly bool followFileLinks;

	private string baseDirectory;
}
