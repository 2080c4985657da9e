// Stand-in for SharpShell.Attributes.COMServerAssociationAttribute and AssociationType from the
// SharpShell package, which NuGet does not serve here: they name what an extension is registered for.
using System;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles,
        UnknownFiles,
        Directory,
        DirectoryBackground,
        Drive
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType)
        {
            AssociationType = associationType;
        }

        public AssociationType AssociationType { get; }
    }
}
