/*
 * Keeps three lists of Reference objects and the files behind them. One list is built from
 * enabled, non-built-in channel sources, one is loaded from files in the log folder, and a static
 * list is built from BuiltInReference sources. A dictionary maps each reference to its file path.
 * AddReference, RemoveReference and RenameReference copy, delete or move files to keep that map
 * and the saved list in step. MakeUniqueFileName picks names that no reference in any of the three
 * lists uses, ignoring case.
 */
using Velbebex;
using Velbebex.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;

internal partial class ReferenceFileManager
{
    /// <summary>
    /// Static, so it is shared by every manager and keeps entries added by earlier instances.
    /// </summary>
    private static readonly List<Reference> builtInReferences = new List<Reference>();
    private readonly List<Reference> repositoryReferences;
    private readonly List<Reference> savedReferences;
    /// <summary>
    /// Several references can map to the same path; RemoveReference deletes a file only once no key
    /// maps to it.
    /// </summary>
    private readonly Dictionary<Reference, string> referenceFiles;
    private Queue<Reference> pendingReferences;
    private bool fileUpdatesSuppressed;

    private List<Reference> CollectRepositoryReferences(ChannelRepository repository)
    {
        List<Reference> references = new List<Reference>();
        foreach (ChannelSource source in repository.lsr())
        {
            Reference reference;
            // Disabled sources and built-ins are skipped. A reference equal to one already
            // collected is dropped, so the first one wins.
            if (source.IsEnabled && !(source is BuiltInReference))
            {
                reference = new Reference(source.a(), source.Colour, source);
                if (!references.Contains(reference))
                {
                    references.Add(reference);
                }
            }
        }
        return references;
    }

    public ReadOnlyCollection<Reference> GetSavedReferences()
    {
        return this.savedReferences.AsReadOnly();
    }

    public ReadOnlyCollection<Reference> GetBuiltInReferences()
    {
        return builtInReferences.AsReadOnly();
    }

    public ReadOnlyCollection<Reference> GetRepositoryReferences()
    {
        return this.repositoryReferences.AsReadOnly();
    }

    public ReferenceFileManager(ChannelRepository repository)
    {
        // The map must exist before LoadSavedReferences fills it. Built-ins are collected last
        // because they exclude references that are already saved.
        this.referenceFiles = new Dictionary<Reference, string>();
        this.repositoryReferences = this.CollectRepositoryReferences(repository);
        this.savedReferences = this.LoadSavedReferences();
        this.CollectBuiltInReferences(repository);
    }

    public void SuppressFileUpdates()
    {
        this.fileUpdatesSuppressed = true;
    }

    private List<Reference> LoadSavedReferences()
    {
        List<Reference> references = new List<Reference>();
        // Directory.GetFiles throws DirectoryNotFoundException when the folder doesn't exist.
        string[] files = Directory.GetFiles(AppPaths.MyDocumentsLogFolder, "*." + Reference.iyu);
        foreach (string file in files)
        {
            Reference reference = this.FindOrCreateReference(file);
            if (Reference.b(reference, null) && !references.Contains(reference))
            {
                references.Add(reference);
            }
        }
        return references;
    }

    private void CollectBuiltInReferences(ChannelRepository repository)
    {
        BuiltInReference builtIn;
        foreach (ChannelSource source in repository.lsr())
        {
            builtIn = source as BuiltInReference;
            // Non-built-in sources give null, and the builtIn != null test stops that null before
            // any Contains call.
            Reference reference = builtIn == null ? null : new Reference(builtIn.a(), builtIn.Colour, builtIn);
            if (((builtIn != null) && !builtInReferences.Contains(reference)) && !this.savedReferences.Contains(reference))
            {
                builtInReferences.Add(reference);
            }
        }
    }

    public Reference FindOrCreateReference(string fileName)
    {
        Reference reference;
        // A null or empty name gives null.
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }
        // A path that is already mapped returns the same Reference object. A new path is built
        // with Reference.mee and mapped only if it passes Reference.b(reference, null) and isn't
        // already a key; it is returned either way.
        if (!this.referenceFiles.ContainsValue(fileName))
        {
            reference = Reference.mee(fileName);
            if (Reference.b(reference, null) && !this.referenceFiles.ContainsKey(reference))
            {
                this.referenceFiles[reference] = fileName;
            }
            return reference;
        }
        // Linear search over the map's values for the existing reference.
        foreach (KeyValuePair<Reference, string> entry in this.referenceFiles)
        {
            if (entry.Value != fileName)
            {
                continue;
            }
            return entry.Key;
        }
        return null;
    }

    public void AddReference(Reference reference)
    {
        string sourceFile;
        string directory = AppPaths.MyDocumentsLogFolder;
        // Only a reference already mapped to a file can be copied; an unmapped one is just added
        // to the saved list.
        if (this.referenceFiles.TryGetValue(reference, out sourceFile) && (Path.GetDirectoryName(sourceFile) != Path.GetDirectoryName(directory)))
        {
            try
            {
                string fileName = reference.a() + '.' + Reference.iyu;
                string targetFile = Path.Combine(directory, fileName);
                // File.Copy doesn't overwrite, so an existing target throws IOException. That
                // exception is swallowed and the old path stays in the map.
                File.Copy(sourceFile, targetFile);
                reference.b(targetFile);
                this.referenceFiles[reference] = targetFile;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        // Added even when the copy failed, and without a duplicate check, so adding a reference
        // twice lists it twice.
        this.savedReferences.Add(reference);
    }

    public void RemoveReference(Reference reference)
    {
        string file;
        // List.Remove drops only the first equal entry.
        this.savedReferences.Remove(reference);
        if (this.referenceFiles.TryGetValue(reference, out file))
        {
            this.referenceFiles.Remove(reference);
            // If another reference still maps to the same path, the file is not deleted.
            if (!this.referenceFiles.ContainsValue(file))
            {
                try
                {
                    // Only FileNotFoundException is caught; other errors from Exists or Delete
                    // reach the caller.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch (FileNotFoundException)
                {
                }
            }
        }
    }

    internal bool RenameReference(Reference oldReference, Reference newReference)
    {
        string fileName = newReference.a() + '.' + Reference.iyu;
        string targetFile = Path.Combine(AppPaths.MyDocumentsLogFolder, fileName);
        bool succeeded = true;
        string sourceFile;
        if (this.referenceFiles.TryGetValue(oldReference, out sourceFile))
        {
            // The old key is removed before RemoveReference runs, so RemoveReference finds no path
            // for it and only drops it from the saved list.
            this.referenceFiles.Remove(oldReference);
            if (targetFile != sourceFile)
            {
                try
                {
                    // File.Move throws IOException when the target already exists. The new
                    // reference then gets no map entry and the method returns false.
                    File.Move(sourceFile, targetFile);
                    newReference.b(targetFile);
                    this.referenceFiles[newReference] = targetFile;
                }
                catch (IOException)
                {
                    succeeded = false;
                }
                catch (UnauthorizedAccessException)
                {
                    succeeded = false;
                }
            }
        }
        this.RemoveReference(oldReference);
        // When the new name gives the same path, the new reference takes over the old file without
        // any move.
        if (targetFile == sourceFile)
        {
            this.referenceFiles[newReference] = targetFile;
        }
        this.AddReference(newReference);
        // Also returns true when the old reference had no file; the new one is then saved without
        // a file.
        return succeeded;
    }

    public void SaveReference(Reference reference)
    {
        string file;
        // A reference with no mapped file is not saved.
        if (this.referenceFiles.TryGetValue(reference, out file))
        {
            reference.b(file);
            reference.med();
        }
    }

    public string MakeUniqueFileName(string name)
    {
        // Some characters are swapped before the general clean-up: "a/b*c" becomes "adivbxc".
        name = name.Replace('{', '(');
        name = name.Replace('}', ')');
        name = name.Replace('*', 'x');
        name = name.Replace("/", "div");
        name = name.Replace("%", "mod");
        string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
        string pattern = string.Format("[{0}]", invalidChars);
        // Every remaining character that is invalid in a file name becomes an underscore.
        name = Regex.Replace(name, pattern, "_");
        string candidate = name.ToLower();
        if (((IsNameUnused(candidate, this.savedReferences) && IsNameUnused(candidate, builtInReferences)) && IsNameUnused(candidate, this.repositoryReferences)))
        {
            // A free name is returned with its original case.
            return name;
        }
        int number = 2;
        Regex suffixPattern = new Regex(@"\([0-9]+\)$");
        Match suffix = suffixPattern.Match(name);
        // This pattern has no groups, so Groups.Count is 1 whether or not it matched. Without a
        // match, Value is empty and TryParse fails, setting number to 0. number then goes back to
        // 2, and Remove(0, 0) leaves the name as it was apart from Trim.
        if (suffix.Groups.Count == 1)
        {
            if (!int.TryParse(suffix.Value.Replace("(", "").Replace(")", ""), out number))
            {
                number = 2;
            }
            name = name.Remove(suffix.Index, suffix.Length).Trim();
        }
        do
        {
            // Counting starts at the parsed number. When "Test (3)" is taken, the base becomes
            // "Test" and the tries run "Test (3)", "Test (4)" and so on until a free name turns
            // up.
            candidate = string.Format("{0} ({1})", name, number++);
        }
        while ((((!IsNameUnused(candidate, this.savedReferences) || !IsNameUnused(candidate, builtInReferences)) || !IsNameUnused(candidate, this.repositoryReferences))));
        return candidate;
    }

    private static bool IsNameUnused(string name, IEnumerable<Reference> references)
    {
        // ToLower uses the current culture on both sides of the comparison.
        string lowerName = name.ToLower();
        foreach (Reference reference in references)
        {
            string referenceName = reference.a().ToLower();
            if (referenceName == lowerName)
            {
                return false;
            }
        }
        return true;
    }

    public void RemoveBuiltInReference(Reference reference)
    {
        // The list is static, so this removal affects every manager.
        builtInReferences.Remove(reference);
    }

    /// <summary>
    /// Holds one pending filename change for a reference of Owner. Commit applies the change, then
    /// calls SaveReference and Owner.lyb in every case.
    /// </summary>
    private sealed class ReferenceRenameTask
    {
        public ReferenceFileManager Owner;
        public string filename;
        public Reference reference;
        public bool updateFilename;

        public void Commit()
        {
            // Skipped when the reference's b() check fails or when SuppressFileUpdates has been
            // called on the owner.
            if (this.reference.b() && !this.Owner.fileUpdatesSuppressed)
            {
                this.reference.a(this.filename, this.updateFilename);
                if (this.updateFilename)
                {
                    // When updateFilename is set, the map is also pointed at the new filename.
                    this.Owner.referenceFiles[this.reference] = this.filename;
                }
            }
            this.Owner.SaveReference(this.reference);
            this.Owner.lyb();
        }
    }
}
