/*
 * Two authority modes: fixed-step prediction, with render either interpolated or predicted.
 */
namespace Fusion.Addons.KCC
{
	public enum EKCCAuthorityBehavior
	{
		PredictFixed_InterpolateRender,
		PredictFixed_PredictRender,
	}
}
