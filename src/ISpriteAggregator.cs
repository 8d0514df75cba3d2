using UnityEngine;
using System;

public delegate UnityEngine.Object LoadAssetDelegate(string path, System.Type type);
public delegate string PathFromGUIDDelegate(string path);


/// <summary>
/// This interface is implemented in order to make a class available
/// for sprite mesh batching. The most basic sprite mesh class EZSpriteMesh
/// does not implement the aggregator interface as it contains no textures.
/// </summary>
public interface ISpriteAggregator
{
	/// <summary>
	/// Conversion between GUIDs and asset paths, plus asset loading, are supplied by the caller.
	/// </summary>
	void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
	
	Texture2D[] SourceTextures { get; }
	CSpriteFrame[] SpriteFrames { get; }
}
