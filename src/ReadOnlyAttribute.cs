/*
 * An empty PropertyAttribute subclass with no members of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {
	
}
