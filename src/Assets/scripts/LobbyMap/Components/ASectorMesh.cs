/*
 * Abstract Unity component contract for sector meshes. Subclasses build the mesh on a given
 * GameObject from two lengths, a height, a MapMassData and an optional z. They set its UVs from
 * either a Rect or a MapMassData, using the shared sprite and material fields.
 */
using UnityEngine;

namespace LobbyMap{
	public abstract class ASectorMesh : MonoBehaviour {
		protected Sprite			m_Sprite		= null;
		protected Material			m_Material		= null;
		
		public abstract void SetUVByIndex(Rect rect);
		public abstract void SetUVByIndex(MapMassData data);
		public abstract void Create(GameObject obj, 
		                                    string name,
		                                    float lowerLength,      float higherLength, 
		                                    float height,   
		                                    MapMassData data,
		                                    float z = 0
		                            );
	}
}
