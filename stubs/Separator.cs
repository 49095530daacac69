// Stand-in for the Separator attribute, an Inspector heading.
using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
    public SeparatorAttribute(string title)
    {
    }
}
