/*
 * Spawns foam bubbles under a given transform, scaling each one in, and removes them by z
 * position. Each removal raises the player's cleanliness by a share that is computed at the most
 * recent spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class FoamFactory : MonoBehaviour {
	public GameObject[] foam;
	float start_scal = 1; 
	List<GameObject> foam_list = new List<GameObject>();
	PlayerStateManager playerstatemanager;
	float add_cleanstate_value;

	// Use this for initialization
	void Start () {
		playerstatemanager = FindObjectOfType<PlayerStateManager>();
		start_scal = foam[0].transform.localScale.x;
	}

	public void ProductFoam(Transform _trans,Vector3 _pos){
		// There are at most 20 bubbles, and none spawns within 0.2 units of an existing one.
		if (foam_list.Count >= 20)
			return;

		bool canProduce = true;
		foreach (var obj in foam_list)
		{
			if (Vector3.Distance(obj.transform.position, _pos) < 0.2f)
			{
				canProduce = false;
			}
		}
		if (canProduce)
		{
			GameObject bubble = Instantiate(foam[Random.Range(0, foam.Length)]);
			bubble.transform.localScale = new Vector3(0, 0, 0);
			bubble.transform.DOScale(start_scal, 0.3f);
			bubble.SetActive(true);
			bubble.transform.position = _pos;
			bubble.transform.parent = _trans;
			foam_list.Add(bubble);
			if (playerstatemanager)
			{
				// For example, cleanliness 40 with 3 bubbles gives 20 per removal.
				add_cleanstate_value = (100f - playerstatemanager.PlayerValueClean) / foam_list.Count;
			}
		}
	}

	public void DestoryFoam(Vector3 _pos){
		foreach (GameObject obj in foam_list)
		{
			if (Mathf.Abs(_pos.z - obj.transform.position.z) <= 0.2f)
			{
				foam_list.Remove(obj);
				Destroy(obj);
				if (playerstatemanager != null)
				{
					playerstatemanager.ChangeValueClean(add_cleanstate_value, true);
				}
				// Stopping after one removal ends the enumeration before it continues over the
				// modified list, which would throw.
				break;
			}
		}
	}
}
