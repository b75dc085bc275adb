/*
 * Marks a subscriber that handles messages of some type; IHandle of T names the type.
 */
namespace GarvaTra.Core.Events
{
	public interface IHandle
	{
	}
}
