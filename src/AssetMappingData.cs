/*
 * Serializable record pairing a mapping type with a game object path, type and component names,
 * and a list of MComponent entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetMappingData
{
	[SerializeField]
	public eMappingDataType eType;
	[SerializeField]
	public string sGameObjectPath = string.Empty;
	[SerializeField]
	public string sTypeName = string.Empty;
	[SerializeField]
	public string sComponentName = string.Empty;
	[SerializeField]
	public List<MComponent> oListAsset;
	public AssetMappingData()
	{
		// Starts with an empty list and type NONE, so a new instance can take entries at once.
		this.oListAsset = new List<MComponent>();
		this.eType = eMappingDataType.NONE;
	}
}
