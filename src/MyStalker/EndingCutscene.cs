using UnityEngine;

namespace MyStalker
{
	/// <summary>
	/// The ending cutscene; its fields and steps are in EndingCutscene.Sequence.cs.
	/// </summary>
	public partial class EndingCutscene : MonoBehaviour
	{
	}
}
