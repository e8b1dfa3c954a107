/*
 * On start, instantiates the assigned prefab as a child at zero local position, if one is set.
 */
using UnityEngine;

namespace game
{
	public class PrefabLoader : MonoBehaviour 
	{
		[SerializeField] private Transform Preafab;
		void Start()
		{
			if(Preafab==null)
				return;
			var obj=Instantiate(Preafab, this.transform);
			obj.localPosition=Vector3.zero;
		}
	} 
}
