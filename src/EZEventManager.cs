/*
 * Delegate types for loading assets and converting between asset paths and GUIDs.
 */
using System;

public delegate UnityEngine.Object AssetLoaderDelegate(string path, System.Type type);
public delegate string GUIDFromPathDelegate(string guid);
public delegate string GetAssetPathDelegate(UnityEngine.Object asset);
