/*
 * Declares enums for renderer kind, output destination and which objects may be combined.
 */
using UnityEngine;
namespace DigitalOpus.MB.Core{
	public enum MB_RenderType {
		meshRenderer = 0, 
		skinnedMeshRenderer = 1
	};
	public enum MB_OutputOptions {
		bakeIntoPrefab = 0,
		bakeMeshsInPlace = 1,
		bakeTextureAtlasesOnly = 2,
		bakeIntoSceneObject = 3,
	};
	/// <summary>
	/// Numbering differs from MB_OutputOptions, for example bakeIntoSceneObject is 0 here but 3
	/// there, so casting between the two enums does not line up.
	/// </summary>
	public enum MB2_OutputOptions{
		bakeIntoSceneObject = 0,
		bakeMeshAssetsInPlace = 1,
		bakeIntoPrefab = 2
	}

	public enum MB_ObjsToCombineTypes
	{
		prefabOnly, 
		sceneObjOnly, 
		dontCare
	};
}
