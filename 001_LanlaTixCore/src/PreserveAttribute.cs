using System;

/// <summary>
/// Marks a type whose members the linker must keep; AllMembers keeps every member.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class PreserveAttribute : Attribute
{
    public bool AllMembers { get; set; }
}
