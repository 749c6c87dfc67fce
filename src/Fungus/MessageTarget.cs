/*
 * Two message targets, with SameFlowchart at 0 and AllFlowcharts at 1.
 */
namespace Fungus
{
	public enum MessageTarget
	{
		SameFlowchart,
		AllFlowcharts
	}
}
