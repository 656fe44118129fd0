/*
 * Empty internal class with no members, state or behaviour.
 */
using System.Runtime.CompilerServices;

internal class NetworkViewPlaceholder
{
}
