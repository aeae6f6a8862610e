/*
 * Adds an extension reporting whether a component passes an is check against T.
 */
namespace DG.Tweening
{
	public static class DOTweenAnimationExtensions
	{
		public static bool IsSameOrSubclassOf<T>(this UnityEngine.Component t)
		{
			return t is T;
		}
	}
}
