/*
 * Pairs an argument name with its value and lets pairs sort by their lowercased name.
 */
using System;

namespace OpenAPI.Model.Comm
{
    public class ArgumentInfo : IComparable
    {
        public string Name;
        public string Value;
        public ArgumentInfo(string name, string value)
        {
            // A null name throws here, since ToLower is called on it.
            Name = name.ToLower();
            Value = value;
        }
        public int CompareTo(object obj)
        {
            // Casting any object that is not an ArgumentInfo throws.
            return this.Name.CompareTo(((ArgumentInfo)obj).Name);
        }
    }

}
