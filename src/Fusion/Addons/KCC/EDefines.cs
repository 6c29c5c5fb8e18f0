/*
 * Each feature's ordinal sets one bit in the flags enum, so None gets no bit and All sets every
 * bit.
 */
namespace Fusion.Addons.KCC
{
	public enum EKCCFeature
	{
		None,
		CCD,
		AntiJitter,
		PredictionCorrection,
	}

	[System.Flags]
	public enum EKCCFeatures
	{
		None = 0,
		CCD = 1 << (int)EKCCFeature.CCD,
		AntiJitter = 1 << (int)EKCCFeature.AntiJitter,
		PredictionCorrection = 1 << (int)EKCCFeature.PredictionCorrection,
		All = ~0,
	}
}
