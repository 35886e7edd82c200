/*
 * Lazily created singleton that loads intro camera animation data from the IntroCameraAnimations
 * resource folder. It uses the base class's binary loader, and the last loaded result is kept in
 * LastLoadedAnimData. GetAnimList returns the asset names in that folder, and these names can be
 * passed to LoadAnim.
 */
using System;
using UnityEngine;
using System.Linq;

namespace ParkingGame.IntroCameraAnimation
{
	public class IntroCameraAnimDataManager : DataManagement.BinaryResourcesDataManager
	{
		public static readonly string animsResourceFolder = "IntroCameraAnimations";

		private static IntroCameraAnimDataManager instance = null;

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		public static IntroCameraAnimDataManager Instance
		{
			get
			{
				if (instance == null) {
					instance = new IntroCameraAnimDataManager();
				}

				return instance;
			}
		}


		#region API

		IntroCameraAnimData LastLoadedAnimData { get; set; }

		public IntroCameraAnimData LoadAnim( string fileName )
		{
			IntroCameraAnimData _anim = LoadData<IntroCameraAnimData> (CreateDataPath (fileName));
			LastLoadedAnimData = _anim;
			return _anim == null ? null : _anim;
		}


		#endregion


		#region Helpers

		/// <summary>
		/// For example, fileName "a" becomes "IntroCameraAnimations/a", a path relative to a
		/// Resources folder.
		/// </summary>
		private string CreateDataPath( string fileName )
		{
			return animsResourceFolder + "/" + fileName;
		}


		public string[] GetAnimList()
		{
			// Loads every asset under that folder only to read its name, then sorts the names with
			// the default string ordering.
			UnityEngine.Object[] introCameraAnimationAssets = Resources.LoadAll( animsResourceFolder + "/" );
			return introCameraAnimationAssets.Select( x => x.name ).OrderBy( x => x ).ToArray();
		}

		#endregion

	}
}
