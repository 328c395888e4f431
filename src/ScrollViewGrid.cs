using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes its ScrollRect's content to the rows its GridLayoutGroup needs for the active items.
/// </summary>
public class ScrollViewGrid : MonoBehaviour
{
	void LateUpdate()
	{
		RectTransform content = GetComponent<ScrollRect>().content;
		GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
		int count = 0;
		for (int i = 0; i < content.childCount; i++)
		{
			if (content.GetChild(i).gameObject.activeSelf)
			{
				count++;
			}
		}
		int columns = Mathf.Max(1, grid.constraintCount);
		int rows = (count + columns - 1) / columns;
		content.sizeDelta = new Vector2(content.sizeDelta.x, rows * (grid.cellSize.y + grid.spacing.y));
	}
}
