using UnityEngine;

namespace MyStalker
{
	/// <summary>
	/// Empty component.
	/// </summary>
	public class EndingCutscene : MonoBehaviour
	{
	}
}
