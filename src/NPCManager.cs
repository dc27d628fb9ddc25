/*
 * Holds two teams of NPCs, drives their physics movement during a battle, and decides when the
 * battle ends. NPCs register through AddToNPCList and leave through RemoveFromNPCList, which keep
 * each team's NPC list, state-manager list and counter in step. Start builds the placement grids.
 * StartBattle switches every registered NPC into battle and turns on the per-physics-step movement
 * loop in FixedUpdate. FindNearestNPC picks the closest enemy for an attacker. EndBattle compares
 * the remaining counts with the totals saved at battle start to choose and fill the win or loss
 * panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPCManager : MonoBehaviour
{

    #region Singleton

    /// <summary>
    /// Set by the first Awake to run; any later instance leaves it unchanged.
    /// </summary>
    public static NPCManager Instance { get; private set; }

    #endregion

    #region References
    public bool forMainMenu;
    public GameObject offsetPoint;

    public Transform PoolManager;

    /// <summary>
    /// Parallel to TeamA_NPCManager: AddToNPCList appends to both, so index i refers to the same
    /// NPC in each list.
    /// </summary>
    public List<NPCs> TeamA_NPC;
    public List<NPCs> TeamB_NPC;

    public List<NPCStateManager> TeamA_NPCManager;
    public List<NPCStateManager> TeamB_NPCManager;

    public NPCMaterials[] TeamAMaterials;
    public NPCMaterials[] TeamBMaterials;

    /// <summary>
    /// Mirrors the number of entries in TeamA_NPC and bounds the FixedUpdate loop, so it must stay
    /// equal to the list size.
    /// </summary>
    public int TeamACount;
    public int TeamBCount;

    public ActiveDeactiveBattleStarted Reference;
    public GameObject GridA;
    public GameObject GridB;
    public GameObject BattleCompleted;
    public GameObject BattleLoose;
    public GameObject camm;
    public GameObject Pause;

    /// <summary>
    /// Copied from the live counts in StartBattle and used in EndBattle to compute kills and
    /// deaths.
    /// </summary>
    public int TeamATotal, TeamBTotal;
    //complete Game
    public Text CompleteGameTotalTeamA;
    public Text CompleteGameKilledTeamA;
    public Text CompleteGameDeadTeamA;
    public Text CompleteGameTotalTeamB;
    public Text CompleteGameKilledTeamB;
    public Text CompleteGameDeadTeamB;


    public Text FailGameTotalTeamA;
    public Text FailGameKilledTeamA;
    public Text FailGameDeadTeamA;
    public Text FailGameTotalTeamB;
    public Text FailGameKilledTeamB;
    public Text FailGameDeadTeamB;

    public Text SandBoxWinText;

    public GameObject Play;
    public AudioSource Source;
    public AudioSource NormalGameplay;
    public AudioSource FightGameplay;

    public Text CurrentTeamA;
    public Text CurrentTeamB;
   
    

    public PopUpInfo info;
    public GameObject HudSystem;
    public AudioClip[] MeleeClips;
    public PlacementCamera Cam;
    public CameraMovement CamMove;
    public Transform Center;

    /// <summary>
    /// Serializable so that type-to-material pairs can be filled in from the Inspector.
    /// </summary>
    [System.Serializable]
    public class NPCMaterials
    {
        public NPCTypes Type;
        public Material NPCMaterial;
    }

    #endregion

    #region Events: BUILT IN METHODS ////////////////////////////////////////////////////
    [Header("Dead")]
    public GameObject Qabar;
    public GameObject[] BloodSplat;
    /// <summary>
    /// -----------------------------------------------------------------------------------
    ///  Standard Methods
    /// -----------------------------------------------------------------------------------
    /// </summary>

    public bool debug= false;
    void Awake()
    {
        // targetFrameRate only takes effect while vSyncCount is 0, which is set on the next line.
        Application.targetFrameRate = 300;
        QualitySettings.vSyncCount = 0;
        // A second NPCManager does not replace the stored instance and is not destroyed either.
        if (Instance == null)
        {
            Instance = this;
        }
        
    }

    [Space(5)]
    [Header("Grid Cell Info")]
    public float Rows;
    public float Columns;
    public float CellOffset;
    public float CellOffsetZ;

    public GameObject Cell;

    public Material TeamAM1, TeamAM2, TeamBM1, TeamBM2;

    public GameObject ParentA, ParentB;
    void Start()
    {
        if (!forMainMenu )
        {
            GameManager.Instance.BattleStarted = false;
           
                // The guard tests GridA and GridB, but the cells are built under ParentA and
                // ParentB.
                if (GridA != null && GridB != null)
                {
                    GenerateGrid(ParentA.transform, true, TeamAM1, TeamAM2);
                    GenerateGrid(ParentB.transform, true, TeamBM1, TeamBM2);
                }
               
            // Outside sandbox mode only Team A's grid stays visible for placement, and the level
            // content comes from LevelManager.
            if (!GameManager.Instance.Sandbox)
                GridB.SetActive(false);

            


            if(!GameManager.Instance.Sandbox)
                LevelManager.Instance.InstantiateLevel();
        }
    }



    /// <summary>
    /// Movement runs on the physics step only once BattleStarted is set in StartBattle; before
    /// that, registered NPCs do not move.
    /// </summary>
    void FixedUpdate()
    {
        if(GameManager.Instance.BattleStarted)
        {
          
            // Indexing relies on TeamACount never being larger than TeamA_NPC.Count.
            for (int i = 0; i < TeamACount; i++)
            {
                TeamA_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
            for (int i = 0; i < TeamBCount; i++)
            {
                TeamB_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
           
        }
    }

    #endregion

    #region NPC Management ////////////////////////////////////////////////////
    /// <summary>
    /// -----------------------------------------------------------------------------------
    /// NPC Management 
    /// -----------------------------------------------------------------------------------
    /// </summary>
    /// 
    public void AddToNPCList(NPCTeams Team , NPCBehaviour AI , Transform Self)
    {
        // Team A is the player side, and any other team value goes to Team B.
        if(IsPlayerNPC(Team))
        {
            TeamA_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamA_NPC.Add(new NPCs(AI, Self));
            TeamACount++;
        }
        else
        {
            TeamB_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamB_NPC.Add(new NPCs(AI, Self));
            TeamBCount++;
        }
    
    }

    public void RemoveFromNPCList(NPCTeams Team, NPCBehaviour AI, Transform Self)
    {
        if (IsPlayerNPC(Team))
        {
            for (int i = 0; i < TeamA_NPC.Count ; i++)
            {
                // A match is found by the AI's ID, and the same index is removed from the
                // state-manager list so the parallel lists stay aligned.
                if(TeamA_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamA_NPCManager.Remove(TeamA_NPCManager[i]);
                    TeamA_NPC.Remove(TeamA_NPC[i]);
                    TeamACount--;
                }
            }
        }
        else
        {
            for (int i = 0; i < TeamB_NPC.Count; i++)
            {
                if(TeamB_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamB_NPCManager.Remove(TeamB_NPCManager[i]);
                    TeamB_NPC.Remove(TeamB_NPC[i]);
                    TeamBCount--;
                }
               
            }
        }

    }


    /// <summary>
    /// GetFromCurrentAttackers is not read. The attacker's own team selects which list is treated
    /// as attackers and which as targets.
    /// </summary>
    public Transform FindNearestNPC(NPCTeams Team , Transform Attacker_T , NPCBehaviour Attacker_NPC , bool GetFromCurrentAttackers)
    {
        Transform SelectedNPC = null;

        Vector3 OwnerNPC_Position = Attacker_T.position;

        if (IsPlayerNPC(Team))
        {
          
                  SelectedNPC = SearchForTargetNPC(TeamA_NPC, TeamB_NPC, OwnerNPC_Position, Attacker_NPC);
        }
        else
        {
                SelectedNPC = SearchForTargetNPC(TeamB_NPC, TeamA_NPC, OwnerNPC_Position, Attacker_NPC);
        }


        return SelectedNPC;
    }

    /// <summary>
    /// Returns the target closest to CurrentPos by squared distance, which ranks the same as true
    /// distance without a square root. Entries whose transform is null are skipped, and the result
    /// is null if no target qualifies.
    /// </summary>
    private Transform SearchForTargetNPC(List<NPCs> Attackers, List<NPCs> Targets_POI , Vector3 CurrentPos , NPCBehaviour Attacker_NPC)
    {
        Transform ClosestNPC = null;
        float MinimumDistance = Mathf.Infinity;
       
        // MinimumDistance carries over between outer passes and the test below is strict, so a
        // target is assigned only in the first pass. On equal distances the earlier list entry is
        // kept.
        for (int i = 0; i < Attackers.Count+1 ; i++)
            {
                for (int j = 0; j < Targets_POI.Count; j++)
                {
                   
                if (Targets_POI[j].AITransform != null)
                    {
                        Vector3 Diff = Targets_POI[j].AITransform.position - CurrentPos;
                        float Dsqr = Diff.sqrMagnitude;
                        NPCBehaviour Target_AI = Targets_POI[j].AI;

                    if(debug)
                    print(Target_AI == null ? "False" : "True " + Dsqr + " Dsqr " + MinimumDistance + " Closet distance " + GetAttackersCount(Target_AI) + " Attacker count " + i + " cycle "+ Attacker_NPC.GetInstanceID());

                    // Example: for targets at squared distances 9, 4 and 4, the first replaces
                    // Infinity, the second replaces 9, and the third is rejected because 4 is not
                    // less than 4.
                    if (Dsqr < (MinimumDistance ))
                            {

                        MinimumDistance = Dsqr;
                        if(debug)
                        print("Assigning Target " + Attacker_NPC.GetInstanceID());
                        ClosestNPC = Targets_POI[j].AITransform;
                                
                                 Attacker_NPC.TargetAI_B = Target_AI;
                    
                                 Attacker_NPC.TargetAI_T = Targets_POI[j].AITransform;

                           
                     
                                // This runs for each closer candidate found during the scan, not
                                // only for the final one, so AssignAttacker can be called several
                                // times per search.
                                Attacker_NPC.AssignAttacker(ClosestNPC, Target_AI);
                      
                            }



                    }
                }
            }
        
        return ClosestNPC;
    }

    private int GetAttackersCount(NPCBehaviour TargetAI)
    {
                 return TargetAI.CurrentAttackers;                 
    }



    public bool IsPlayerNPC(NPCTeams Team)
    {
        if (Team == NPCTeams.TeamA)
        {
            return true;
        }
        else
        {
            return false;
        }
    }



    /// <summary>
    /// MeleeClips must not be empty. The integer overload of Random.Range excludes its upper bound,
    /// so the index ranges from 0 to Length - 1.
    /// </summary>
    public AudioClip GetRandomClip()
    {

        int Clip = UnityEngine.Random.Range(0, MeleeClips.Length);
       

        return MeleeClips[Clip];

    }


    /// <summary>
    /// Moves the scene from placement into battle. Every NPC's state manager is started, the music
    /// is switched, the grids and placement camera UI are hidden, and the camera control is handed
    /// to CameraMovement.
    /// </summary>
    public void StartBattle()
    {
        // A battle needs at least one NPC on each side. Otherwise the info popup is shown and
        // nothing changes.
        if (TeamA_NPCManager.Count == 0 || TeamB_NPCManager.Count == 0)
        {
            info.ScaleUp(2.0f);
            return;
        }
        CurrentTeamA.text = TeamACount.ToString();
        CurrentTeamB.text = TeamBCount.ToString();

        for (int i = 0; i <TeamA_NPCManager.Count ; i++)
        {
            TeamA_NPCManager[i].StartBattle();
        }
        for (int i = 0; i < TeamB_NPCManager.Count; i++)
        {
          TeamB_NPCManager[i].StartBattle();
        }

        GameManager.Instance.BattleStarted = true;
        NormalGameplay.Stop();
        FightGameplay.Play();
        GridA.SetActive(false);
        if(GridB!=null)
        GridB.SetActive(false);
        Pause.SetActive(true);
        Reference.HideBattlePanel(true);


        Cam.enabled = false;
        CamMove.enabled = true;
        Cam.Group.alpha = 0.0f;
        Cam.Group.interactable = false;
        Cam.Group.blocksRaycasts = false;
        // These snapshots are the baselines for the end-of-battle statistics.
        TeamATotal = TeamACount;
        TeamBTotal = TeamBCount;

        GameManager.Instance.isPlacing = false;

        HudSystem.SetActive(false);
    }
 public void MoveOut()
    {
        info.MoveOut();
    }

    public void MoveIn()
    {
        info.MoveIn();
    }

    public void StartBattleForMainMenu()
    {
        for (int i = 0; i < TeamA_NPCManager.Count; i++)
        {
            TeamA_NPCManager[i].StartBattle();
        }
        for (int i = 0; i < TeamB_NPCManager.Count; i++)
        {
            TeamB_NPCManager[i].StartBattle();
        }
    }

    /// <summary>
    /// Refreshes the live counters, and ends the battle if a side has been wiped out. trans is used
    /// as the action-camera target.
    /// </summary>
    public void EndBattle(NPCBehaviour trans)
    {
        CurrentTeamA.text = TeamACount.ToString();
        CurrentTeamB.text = TeamBCount.ToString();

        // In sandbox mode the battle ends when either side reaches zero, and a completed battle
        // always awards 10 gems.
        if (GameManager.Instance.Sandbox)
        {
            if (TeamACount == 0 || TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();
                SaveData.Instance.Gems += 10;

                ActivateActionCam(trans.transform);
                StartCoroutine(FadeActive(BattleCompleted, 1.0f));
                CompleteGameTotalTeamA.text = TeamATotal.ToString();
                // Team A's kills are Team B's losses. Example: with totals of 10 and 8 and
                // remaining counts of 3 and 0, Team A killed 8 and lost 7.
                CompleteGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                CompleteGameTotalTeamB.text = TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                CompleteGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();


                // This branch is reached only if a side is at zero, so equal counts mean both are
                // zero (a draw). Otherwise the side with zero left has lost.
                if (TeamACount == TeamBCount)
                {
                    print("DRAW");
                    SandBoxWinText.text = "DRAW";
                }
                else if (TeamACount == 0)
                {
                    print("TeamBWin");
                    SandBoxWinText.text = "German Wins";
                }
                else if (TeamBCount == 0)
                {
                    print("TEAmAwin");
                    SandBoxWinText.text = "Soviet Wins";
                }
            }

        }
        else
        {
            // Outside sandbox mode, Team B reaching zero is checked first, so if both sides are at
            // zero the battle counts as won.
            if (TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;



                GameManager.Instance.TaskComplete();
                // The action camera follows trans only when trans belongs to the team that was
                // just wiped out.
                if (trans.Team == NPCTeams.TeamB)
                    ActivateActionCam(trans.transform);
                StartCoroutine(FadeActive(BattleCompleted, 1.0f));


                CompleteGameTotalTeamA.text = TeamATotal.ToString();
                CompleteGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                CompleteGameTotalTeamB.text = TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                CompleteGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();

            }
            else if (TeamACount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;

                GameManager.Instance.GameLoose(1);
                if (trans.Team == NPCTeams.TeamA)
                    ActivateActionCam(trans.transform);
                StartCoroutine(FadeActive(BattleLoose, 1.0f));
                FailGameTotalTeamA.text = TeamATotal.ToString();
                FailGameKilledTeamA.text = (TeamBTotal - TeamBCount).ToString();
                FailGameDeadTeamA.text = (TeamATotal - TeamACount).ToString();

                FailGameTotalTeamB.text = TeamBTotal.ToString();
                FailGameKilledTeamB.text = (TeamATotal - TeamACount).ToString();
                FailGameDeadTeamB.text = (TeamBTotal - TeamBCount).ToString();
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the panel appears later, or not at all, while timeScale
    /// is 0.
    /// </summary>
    IEnumerator FadeActive(GameObject obj , float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);
    }


    /// <summary>
    /// Moves the action camera rig to the target's position before handing the target to the
    /// ActionCamera found in its children.
    /// </summary>
    public void ActivateActionCam(Transform Target)
    {
        camm.SetActive(true);
        camm.transform.position = Target.position;
        camm.GetComponentInChildren<ActionCamera>().SetTarget(Target);
    }

    /// <summary>
    /// Lays out cells on a local grid of Rows by Columns, spaced by CellOffset along x and
    /// CellOffsetZ along z. The isPlayer argument is not read.
    /// </summary>
    private void GenerateGrid(Transform ParentObj , bool isPlayer , Material M1 , Material M2)
    {
        float x = 0f;
        float idx = 0f;
        // The loops step floats up to Rows * CellOffset. Example: Rows 3 and CellOffset 2 give x =
        // 0, 2 and 4, which makes three rows.
        while (x < (Rows * CellOffset))
        {
            float z = 0f;
            float idz = 0f;
            while (z < Columns * CellOffsetZ)
            {
                GameObject instantiatedCell = Instantiate(Cell , Vector3.zero, ParentObj.rotation);
                instantiatedCell.tag = ParentObj.tag;
                // Checkerboard by index parity. Cell (0,0) gets M2, cell (0,1) gets M1, and cell
                // (1,1) gets M2.
                if ((((int)idx + (int)idz) % 2) == 1)
                {
                    instantiatedCell.GetComponent<MeshRenderer>().material =M1;
                }
                else
                {
                    instantiatedCell.GetComponent<MeshRenderer>().material = M2;
                }
               
                instantiatedCell.transform.SetParent(ParentObj);
                // The cell is spawned at the world origin, then parented, so its final place comes
                // from the local position set here.
                instantiatedCell.transform.localPosition = new Vector3(x, 0, z);

                instantiatedCell.layer = ParentObj.gameObject.layer;
                instantiatedCell.tag =  ParentObj.gameObject.tag;

                // The cell also takes its parent's layer and tag. When the spawner's placing type
                // is Type_1, cells are created inactive.
                if(NPCSpawner.Instance.Placing == NPCType.Type_1)
                instantiatedCell.SetActive(false);

                z += CellOffsetZ;
                idz++;
            }
            x += CellOffset;
            idx++;
        }
    }
}
#endregion
