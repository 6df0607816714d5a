/*
 * Empty marker attribute with no data, applied here to UnlockableData.
 */
using System;

public class ManageableDataAttribute : Attribute
{
}
