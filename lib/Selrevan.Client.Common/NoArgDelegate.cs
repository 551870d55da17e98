/*
 * A delegate type for callbacks that take and return nothing.
 */
namespace Selrevan.Client.Common
{
    public delegate void NoArgDelegate();
}
