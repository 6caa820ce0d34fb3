/*
 * Marker attribute with no members, usable only inside this assembly.
 */
using UnityEngine;
using System;

namespace FieldEditor
{
	internal class SerializedFieldAttribute : Attribute {}
}
