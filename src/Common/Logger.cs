/*
 * Declares a logger class that has no members.
 */
namespace VelraVel.Common.Runtime.Logging
{
	public class Logger
	{
	}
}
