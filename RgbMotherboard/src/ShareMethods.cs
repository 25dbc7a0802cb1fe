/*
 * Keeps one static copy of the LED layout list and uses it to map a zone index to the layout
 * entry's mapTo and mcu_idx.
 */
using System.Collections.Generic;
using System.Linq;
using RgbCommon;
namespace RgbMotherboard
{
	internal class ShareMethods
	{
		public static List<LED_LAYOUT> _lstLayout = new List<LED_LAYOUT>();

		public static void CopyLayoutInfo(List<LED_LAYOUT> _list)
		{
			if (_lstLayout.Count != 0)
			{
				_lstLayout.Clear();
			}
			_lstLayout = _list.ToList();
		}

		/// <summary>
		/// With no layout stored, both outputs become -1. If no entry's zIdx equals _divis, the ref
		/// values stay unchanged, so callers should preset them.
		/// </summary>
		public static void GetDivisionMapping(int _divis, ref int real_divis, ref int mcu_idx)
		{
			if (_lstLayout.Count == 0)
			{
				real_divis = -1;
				mcu_idx = -1;
				return;
			}
			foreach (LED_LAYOUT item in _lstLayout)
			{
				if (item.zIdx == _divis)
				{
					real_divis = item.mapTo;
					mcu_idx = item.mcu_idx;
					break;
				}
			}
		}
	}
}
