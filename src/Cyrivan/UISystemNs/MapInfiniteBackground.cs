/*
 * Makes a tiled background look endless. Init creates one child from the prefab sized three tiles
 * by three, and SetDisplay moves the parent by the input position taken modulo one tile.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
	[System.Serializable]
    public class MapInfiniteBackground
    {
        public RectTransform prefab;
		public RectTransform parent;

		private GameObject bg;
		public void Init()
		{
			bg = GameUtils.AddChild(parent.gameObject, prefab.gameObject, false);
			(bg.transform as RectTransform).sizeDelta = new Vector2(prefab.sizeDelta.x * 3, prefab.sizeDelta.y * 3);
		}

		public void SetDisplay(Vector3 inputPos)
		{
			int xPos = (int)(inputPos.x / prefab.sizeDelta.x);
			int yPos = (int)(inputPos.y / prefab.sizeDelta.y);

			// With a tile width of 100, x = 250 gives xPos 2 and an offset of 50. For x = -250 the
			// int cast truncates toward zero, so the offset is -50.
			parent.localPosition = new Vector3(inputPos.x - prefab.sizeDelta.x * xPos, inputPos.y - prefab.sizeDelta.y * yPos, 0);
		}
    }   
}
