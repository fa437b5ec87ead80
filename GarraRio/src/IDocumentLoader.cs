/*
 * Loads an XML document from a path and returns extra named XML documents through the out
 * dictionary.
 */
using System.Collections.Generic;
using System.Xml;

internal interface IDocumentLoader
{
	XmlDocument Load(string filePath, out Dictionary<string, XmlDocument> satellites);
}
