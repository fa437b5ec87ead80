using System;
using System.Collections.Generic;

/// <summary>
/// A generic class that can be initialized with an enum and associated resource strings for all of the enum's values.
/// </summary>
/// <remarks>
/// If needed more enum's values can be translated by adding them to the 'ResourceMap' dictionary
/// </remarks>
class ChannelSettings
{
    #region Private Members
    /// <summary>
    /// A mapping between resource keys and the enum values to which they are meant to be equated
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<System.Enum, string> ResourceMap;

    /// <summary>
    /// The type of the Enum initializer
    /// </summary>
    private readonly Type enumType;
    #endregion

    #region Operations
    /// <summary>
    /// Obtains an instance of the ChannelSettings class containing the resource
    /// strings corresponding to all the values of a given enum type.  To obtain resource
    /// strings for only some of the enums values use the constructor
    /// </summary>
    /// <param name="enumType">The Enum type for which resource strings are sought</param>
    /// <returns>An instance of the ChannelSettings for the specified type with
    /// all of its values set</returns>
    public static ChannelSettings Create(Type enumType)
    {
        // enumType must not be null, because IsEnum is read on it directly.
        if (enumType.IsEnum == false)
        {
            throw new ArgumentException("Non Enum types cannot be used with EnumToResourceString");
        }

        ChannelSettings eers = new ChannelSettings(enumType);
        foreach (Enum value in Enum.GetValues(enumType))
        {
            // Keys look like "MSOGroupFormat.Binary", that is the type name, a dot and the value
            // name. Indexer assignment lets a repeated value replace its earlier entry instead of
            // throwing.
            eers.AddResourceString(String.Format("{0}.{1}", enumType.Name, value), value);
        }
        return eers;
    }
    /// <summary>
    /// Obtain an instance of ChannelSettings with no values initialized
    /// </summary>
    /// <param name="enumType">The type of the Enum for which resource strings are sought</param>
    /// <remarks>
    /// This method is useful if you are only interested in looking up some of the enums
    /// values or values from more than one enum type.
    /// </remarks>
    public ChannelSettings(Type enumType)
    {
        this.enumType = enumType;
        ResourceMap = new Dictionary<Enum, string>();
    }

    /// <summary>
    /// The mapping between enum values and their resource strings
    /// </summary>
    public Dictionary<Enum, string> GetResourceStrings()
    {
        // This returns the live dictionary, so changes made by the caller affect later lookups.
        return ResourceMap;
    }

    /// <summary>
    /// Register an association between a resource key and an enum value
    /// </summary>
    /// <param name="resourceKey">The key used to look up the string value when a
    /// lookup by the specified enum key is made.</param>
    /// <param name="enumKey">The enum value that must be used to request the resource string associated with key resourceKey</param>
    public void AddResourceString(string resourceKey, Enum enumKey)
    {
        // AppConfig.GetString is called once, at registration, and lookups return the stored
        // string.
        ResourceMap[enumKey] = AppConfig.GetString(resourceKey);
    }

    /// <summary>
    /// Looks up the localized resource corresponding to the given enum value
    /// </summary>
    /// <param name="enumType">The enum value whose corresponding resource string is sought</param>
    /// <returns>A localized string resource</returns>
    public string GetResourceString(Enum enumType)
    {
        // Throws KeyNotFoundException for a value that was never registered.
        string resourceString = ResourceMap[enumType];
        return resourceString;
    }
    /// <summary>
    /// Get an Enum whose resource string corresponds to the one given
    /// </summary>
    /// <param name="resource">The resource string to match</param>
    /// <returns>An enum value corresponding to resource</returns>
    public Enum GetEnumValue(string resource)
    {
        // This is a linear search. If several values share the string, the one returned depends on
        // dictionary order.
        foreach (KeyValuePair<Enum,string> pair in ResourceMap)
        {
            if (pair.Value == resource)
            {
                return pair.Key;
            }
        }
        throw new ArgumentException("The enum key could not be found for the given resource string");
    }
    #endregion
}
