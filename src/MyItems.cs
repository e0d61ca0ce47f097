/*
 * Lays out every owned item, any Factory.items key from 0 to 399 with a nonzero count, as prefab
 * copies in a centred grid that scrolls with the parent view. Then it moves the ad transform just
 * below the grid.
 */
using UnityEngine;

public class MyItems : MonoBehaviour {

	public GameObject itemPrefab;
	// Use this for initialization
	void Start () {
		Redraw();
	}

	public Transform ad;
	public void Redraw () {
		
		int iW = (Util.Width - 20) / 130;
		int startX = (Util.Width - iW * 110 - (iW - 1) * 20 )/2+55;
		int curr = 0;	
		 
		float lastY = 0;
		for(int i = 0 ; i < 400 ; i ++){
			if(!Factory.items.ContainsKey(i)) continue;
			//不仅需要条件的存在还需要存在的数量不为零
			if(Factory.items[i].count == 0) continue;
			GameObject item = Util.InstantiateLayer(itemPrefab,transform);
			ItemCtr ctr = item.GetComponent<ItemCtr>();
			ctr.item = Factory.items[i];                             
			
			int x = -Util.Width/2 + startX + 130 * (curr % iW ) ;
			
			// Rows step down 130 units from the prefab's own y. lastY keeps the final row's y, so
			// the ad lands 100 units below it.
			int y = (int)(item.transform.localPosition.y - 130 * (curr / iW) );
			
			item.transform.localPosition = new Vector3(x,y,0);
			
			lastY = y;
			
			item.GetComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);
			
			curr ++;
		}
		
		ad.localPosition = new Vector3(ad.localPosition.x,transform.localPosition.y + lastY - 100,ad.localPosition.z);
	}

}
