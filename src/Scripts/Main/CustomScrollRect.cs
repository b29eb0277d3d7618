/*
 * Button handlers that nudge a scroll view up or down by a tenth of its normalized vertical range
 * per call, where 1 is the top and 0 the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
	public class CustomScrollRect : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect _scrollRect;

		[SerializeField]
		private Scrollbar _scrollBar;

		public void ScrollUp()
		{
			_scrollRect.verticalNormalizedPosition += 0.1f;
		}

		public void ScrollDown()
		{
			_scrollRect.verticalNormalizedPosition -= 0.1f;
		}
	}
}
