/*
 * Parks a ship's plane: when a collider with the same name as PlaneToPark enters this trigger, the
 * plane's animator is set to idle and, DelayBetweenNextFly seconds later, its state machine goes
 * back to FlyUp. NPCStateManager gathers PlaneToParkBehaviour from these components when a ship
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneParking : MonoBehaviour
{
	public Transform PlaneToPark;
	public NPCBehaviour PlaneToParkBehaviour;

	private NPCAnimator NPCAnim;
	private NPCStateManager NPCState;
	private WaitForSeconds Wait;
	
	public float DelayBetweenNextFly = 2f;
	
	// Start is called before the first frame update
	void Start()
	{
		Wait = new WaitForSeconds(DelayBetweenNextFly);
		NPCAnim = PlaneToParkBehaviour.GetComponent<NPCAnimator>();
		NPCState = PlaneToParkBehaviour.GetComponent<NPCStateManager>();
	}

	private void OnTriggerEnter(Collider Other)
	{
		if (Other.transform.name == PlaneToPark.transform.name)
		{
			NPCAnim.UpdateAnimator(NPCAnim.IdleState);
			StartCoroutine(AgainMovePlane());
		}
	}

	private IEnumerator AgainMovePlane()
	{
		yield return Wait;
		NPCState.ChangeNPCState(NPCStates.FlyUp);
	}
}
