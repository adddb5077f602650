/*
 * Declares a parameterless void delegate for events that carry no data.
 */
namespace Galtatia.Common.General
{

	public delegate void SimpleHandler();
}
