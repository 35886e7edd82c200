/*
 * In Awake, sets each material's render queue from m_queues by index, stopping at the shorter of
 * the two arrays; the default is a single entry of 3000. Reading .materials gives this renderer
 * its own material copies, so shared materials stay unchanged.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {


	
	[SerializeField]
	protected int[] m_queues = new int[] { 3000 }; 


	
	protected void Awake() {
		Material[] mats = GetComponent<Renderer>().materials;


		for(int i = 0; i < mats.Length && i < m_queues.Length; i++){
			mats[i].renderQueue = m_queues[i];
		}
	}
}
