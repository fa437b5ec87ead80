using System;
using System.Drawing;
using System.IO;

/// <summary>
/// A reference waveform as the reference files keep it: a channel's copy under a name, with the
/// session and colour of the channel, saved in a file of its own.
/// </summary>
internal class Reference
{
    /// <summary> The extension of reference files </summary>
    public const string iyu = "psreference";

    private readonly int session;
    private readonly Color colour;
    private string name;
    private string fileName;

    public Reference(int session, Color colour, ChannelSource source)
        : this(session, colour, source.IsDevice ? ((char)('A' + source.Channel)).ToString() : session.ToString())
    {
    }

    private Reference(int session, Color colour, string name)
    {
        this.session = session;
        this.colour = colour;
        this.name = name;
    }

    /// <summary> The name </summary>
    public string a()
    {
        return name;
    }

    /// <summary> Sets the file the reference is saved to </summary>
    public void b(string file)
    {
        fileName = file;
    }

    /// <summary> Whether the reference has a file </summary>
    public bool b()
    {
        return fileName != null;
    }

    /// <summary> Takes the name of the file; with updateFilename it is saved to that file from now on </summary>
    public void a(string file, bool updateFilename)
    {
        name = Path.GetFileNameWithoutExtension(file);
        if (updateFilename)
        {
            fileName = file;
        }
    }

    /// <summary> Saves the reference to its file </summary>
    public void med()
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
        {
            writer.Write(name);
            writer.Write(session);
            writer.Write(colour.ToArgb());
        }
    }

    /// <summary> Reads a reference file; null when it holds none </summary>
    public static Reference mee(string file)
    {
        try
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                string name = reader.ReadString();
                int session = reader.ReadInt32();
                Reference reference = new Reference(session, Color.FromArgb(reader.ReadInt32()), name);
                reference.fileName = file;
                return reference;
            }
        }
        catch (IOException)
        {
            return null;
        }
    }

    /// <summary> The two are not the same reference </summary>
    public static bool b(Reference left, Reference right)
    {
        return !object.Equals(left, right);
    }

    /// <summary> References are the same when their names are, whatever the case </summary>
    public override bool Equals(object obj)
    {
        Reference other = obj as Reference;
        return other != null && string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
        return name.ToLowerInvariant().GetHashCode();
    }
}
