/*
 * Keeps a shared queue of reusable GameObjects made from MountainCtr prefabs under a root
 * transform. Init fills it with 60 inactive copies. Pop and PopBao hand one out and create one
 * only when the queue is empty. Push deactivates an object and queues it again. Count goes up on
 * each pop and down on each push.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HpPool  {

	public static int Count = 0;

	private static Queue<GameObject> list = new Queue<GameObject>();

	public static void Init(Transform root){
		for(int i=0;i<60;i++){
			list.Enqueue(Util.InstantiateLayer(MountainCtr.instance.showHPcostN,root));
		}
	
		foreach(GameObject go in list){
			go.name = "HPunuse";

			go.SetActive(false);
		}
	}

	public static GameObject Pop(Transform root){
		Count++;
		if(list.Count == 0){
			list.Enqueue(Util.InstantiateLayer(MountainCtr.instance.showHPcostN,root));
		}
	
		GameObject hp = list.Dequeue();
	
		hp.name = "HPshow";
	
		return hp;
	}

	public static GameObject PopBao(Transform root){
		
	Count++;
		if(list.Count == 0){
			// PopBao builds the showHPcost prefab only when the queue is empty; otherwise it
			// dequeues whatever is pooled, which may be a showHPcostN copy.
			list.Enqueue(Util.InstantiateLayer(MountainCtr.instance.showHPcost,root));
		}
	
		GameObject hp = list.Dequeue();
		
		hp.name = "HPBaoshow";

		return hp;
	}

	public static void Push(GameObject hp){
				Count--;

		hp.SetActive(false);

		hp.name = "HPunuse";
	
		list.Enqueue(hp);
	}

}
