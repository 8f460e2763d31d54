using UnityEngine;

public class SteerPathFollowCompac : MonoBehaviour {

	public float runSpeed=3.5f;
	private Vector3[] path;
	private int index;
	// True until a path is given, so Update has nothing to follow.
	private bool finishPath=true;

	// Update is called once per frame
	void Update () {
		if(finishPath)
		{
			return;
		}
		// Steps on the ground plane; the object keeps its own height.
		Vector3 _next=new Vector3(path[index].x,transform.position.y,path[index].z);
		if(_next!=transform.position)
		{
			transform.forward=_next-transform.position;
		}
		transform.position=Vector3.MoveTowards(transform.position,_next,runSpeed*Time.deltaTime);
		if(transform.position==_next)
		{
			index++;
			finishPath=index>=path.Length;
		}
	}

	public Vector3[] Path
	{
		get
		{
			return path;
		}
		set
		{
			path=value;
			index=0;
			finishPath=false;
		}
	}

	public bool FinishPath
	{
		get
		{
			return finishPath;
		}
	}
}
