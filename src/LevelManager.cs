/*
 * Builds a hidden checkerboard grid of cells for one side on Awake and, on request, spawns that
 * side's units for the current level onto the cells of GridB. Each level entry is a string split
 * by DelimiterChars into cell index, character id and upgrade id, so GridB's child order must
 * match the indices the entries use. InstantiateLevel treats GameManager.Instance.CurrentLevel as
 * a 1-based index into Levels and takes prefabs from GameMeta and the team colour from
 * WritingScriptableObject.
 */
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	#region INSTANCE

	/// <summary>
	/// Assigned by the first Awake to run; a later LevelManager leaves it pointing at the first one
	/// but still builds its own grid.
	/// </summary>
	public static LevelManager Instance { get; private set; }

	#endregion

	public char[] DelimiterChars;

	public Transform GridB;
	public Transform ParentTeamB;

	public TotalLevels[] Levels;


	[Space(5)]
	[Header("Grid Cell Info")]
	public float Rows;

	public float Columns;
	public float CellOffset;
	public float CellOffsetZ;
	public GameObject Cell;
	public Material TeamAM1;
	public Material TeamAM2;
	public GameObject ParentA;
	public GameObject ParentB;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;	
		}
		GenerateGrid(ParentB.transform, true, TeamAM1, TeamAM2);
	}

	public void InstantiateLevel()
	{
		for (int i = 0; i < Levels[GameManager.Instance.CurrentLevel - 1].Levels.Length; i++)
		{
			string[] parts = Levels[GameManager.Instance.CurrentLevel - 1].Levels[i].Split( DelimiterChars );

			// Parts are read as index, character, upgrade: with ',' among DelimiterChars, "4,2,1"
			// puts character 2 with upgrade 1 two units above child 4 of GridB; int.Parse throws
			// on a non-numeric part.
			int charId = int.Parse(parts[1]);
			int upgId = int.Parse(parts[2]);
			int index = int.Parse(parts[0]);
		
			GameObject NPCInst = Instantiate(GameMeta.Instance.MetaData[charId].Prefab,
				GridB.GetChild(index).position + Vector3.up * 2,
				Quaternion.identity,
				ParentTeamB);

			NPCInst.GetComponent<AttributesSetter>().AlreadyPlaced = true;
			NPCInst.GetComponent<AttributesSetter>().Team = NPCTeams.TeamB;
			NPCInst.GetComponent<AttributesSetter>().characterID = charId;
			NPCInst.GetComponent<AttributesSetter>().upgradeID = upgId;
			NPCInst.GetComponent<AttributesSetter>().color = WritingScriptableObject.Instance.TeamB;
		}

	}

	#region CREATION

	private void GenerateGrid(Transform ParentObj, bool isPlayer, Material M1, Material M2)
	{
		float xOffset = 0;
		float rowPos = 0;

		for (float i = 0; i < Rows * CellOffset; i += CellOffset)
		{
			float zOffset = 0;
			float colPos = 0;

			// Counts columns in steps of CellOffsetZ, Columns of them.
			for (float j = 0; j < Columns * CellOffsetZ; j += CellOffsetZ)
			{
				GameObject obj = Instantiate(Cell, Vector3.zero, ParentObj.transform.rotation);
				obj.tag = ParentObj.tag;
				// Row plus column parity gives the checkerboard: row 0 column 1 sums to 1 and gets
				// M1, while row 0 column 0 and row 1 column 1 get M2.
				if (((int) rowPos + (int) colPos) % 2 == 1)
				{
					obj.GetComponent<MeshRenderer>().material = M1;
				}
				else
				{
					obj.GetComponent<MeshRenderer>().material = M2;
				}

				obj.transform.SetParent(ParentObj);
				obj.transform.localPosition = new Vector3(xOffset, 0, zOffset);
				obj.layer = ParentObj.gameObject.layer;
				obj.tag = ParentObj.gameObject.tag;
				obj.SetActive(false);
				zOffset = zOffset + CellOffsetZ;
				colPos = colPos + 1;
			}

			xOffset += CellOffset;
			rowPos += 1;
		}
	}

	#endregion

	[Serializable]
	public struct TotalLevels
	{
		public string LevelNo;

		[Tooltip("Name like PlacingIndex->delimiterChar->CharacterId->delimiterChar->UpgradeID")]
		public string[] Levels;


	}
}
