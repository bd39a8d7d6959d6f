// Stand-in for SubjectNerd's ReorderableAttribute (SubjectNerd.Utilities): an inspector-only marker on list fields.
namespace SubjectNerd.Utilities
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class ReorderableAttribute : System.Attribute
    {
    }
}
