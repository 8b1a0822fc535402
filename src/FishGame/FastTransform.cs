/*
 * Copies the world matrices of a list of transforms into a fixed-size matrix array on one
 * material, under _WorldMatrices. Adding a transform moves it locally to (-10000,-10000,-10000)
 * and refreshes the array. Slots past the live count hold a zero-scale matrix placed at 10000, so
 * their geometry collapses. Changes reach the material only through Update, including after a
 * removal.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FishGame
{
	#region description
	//矩阵批量渲染用
	#endregion
	public class FastTransform
	{
		private Material _theMaterial;
		private int _maxCount;
		private Matrix4x4[] _worldM;
		private List<Transform> inrendering = new List<Transform>();

		private static Matrix4x4 EmptyMatrix;
		private static int Material_WorldID;

		static FastTransform()
		{
			EmptyMatrix = Matrix4x4.TRS(new Vector3(10000,10000,10000),Quaternion.identity,Vector3.zero);
			Material_WorldID = Shader.PropertyToID("_WorldMatrices");
		}

		public FastTransform(Material theMaterial,int maxcount)
		{	
			_theMaterial = theMaterial;
			_worldM = new Matrix4x4[maxcount];
			_maxCount = maxcount;
			
		}

		public void AddTransform(Transform transform)
		{
			inrendering.Add(transform);
			// Resets the slots from the new count up to the maximum; with maxcount 4 and 2
			// entries, slots 2 and 3 get the empty matrix.
			for(int i = inrendering.Count; i < _maxCount; i++){
				_worldM[i] = EmptyMatrix;
			}
			transform.localPosition = new Vector3(-10000,-10000,-10000);

			Update();
		}

		public void RemoveTransform(Transform transform)
		{
			inrendering.Remove(transform);
			for(int i = inrendering.Count; i < _maxCount; i++){
				_worldM[i] = EmptyMatrix;
			}
		}

		public void Update()
		{
			// Written in list order, so removing an entry shifts every later transform down one
			// slot.
			int pos = 0;
			foreach(var tran in inrendering){
				_worldM[pos] = tran.localToWorldMatrix;
				++pos;
			}
			_theMaterial.SetMatrixArray(Material_WorldID, _worldM);
		}

		public int Count()
		{
			return inrendering.Count;
		}
	}	
}
