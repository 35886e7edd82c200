/*
 * Runs in edit mode and holds inspector fields for ghost-record data; it defines no methods.
 */
using UnityEngine;

namespace CyroRex{
	[ExecuteInEditMode]
	public class GhostDataHelper : MonoBehaviour
	{	
		public bool save;
		public TextAsset asset;
		
		public GhostRecordsTable container;
		public int level;
		public VehicleType vehicle;
		public GameMode gameMode;
	}
}
