/*
 * Sizes the square cells of a GridLayoutGroup so that the fixed number of columns, or rows, fills
 * the parent's width, or height. It runs on Start and, when isDynamic is set, every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[AddComponentMenu("Layout/Grid Layout Group Element Fitter")]
public class GridElementsFitter : MonoBehaviour {
	[Header("Sets grid cell size to parent RectTransform WIDTH (height) divided by columns (rows) COUNT.")]
	[SerializeField] 
	[Header("Works correct only with FixedColumnCount or FixedRowCount.")]
	bool                    isDynamic;
	
	GridLayoutGroup         grid;
	RectTransform           rectTransform;
	
	void Start() {
		grid = GetComponent<GridLayoutGroup>();
		rectTransform = transform.parent.gameObject.GetComponent<RectTransform>();
		AdjustSize();
	}
	
	void Update() {
		if(isDynamic) {
			AdjustSize();
		}
	}
	
	void AdjustSize() {
		Vector2 grid_cellSize = grid.cellSize;
		float ScreenSize = 0;
		
		if(grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
			ScreenSize = rectTransform.rect.width;
		}
		
		if(grid.constraint == GridLayoutGroup.Constraint.FixedRowCount) {
			ScreenSize = rectTransform.rect.height;
		}
		
		// Spacing and padding are scaled by 0.9 before they are subtracted. With width 1000, 4
		// columns, spacing 10 and padding 20+20: x = (1000 - (30 + 40) * 0.9) / 4 = 234.25. The
		// height copies the width, so cells stay square. Under the Flexible constraint the size
		// basis is 0.
		grid_cellSize.x = (
			ScreenSize - 
			(((grid.constraintCount - 1) * grid.spacing.x) + 
			(grid.padding.left + grid.padding.right)) 
			* 0.9f)
			/ grid.constraintCount;
		grid_cellSize.y = grid_cellSize.x;
		
		grid.cellSize = grid_cellSize;
		
		grid.transform.localScale = Vector3.one;
	}
}
