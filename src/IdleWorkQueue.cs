using UnityEngine;
using System.Collections.Generic;

public class IdleWorkQueue : MonoBehaviour
{
	public bool resumeQueue = false;
	public List<System.Action> workQueue = new List<System.Action>();
	public bool working = true;
		
	private static IdleWorkQueue sharedInstance = null;
	public static IdleWorkQueue instance
	{
		// always looks for the instance in the scene rather than relying on Awake()
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(IdleWorkQueue)) as IdleWorkQueue;
				if (sharedInstance == null)
				{
					Debug.Log("Could not locate a IdleWorkQueue object. You have to have exactly one IdleWorkQueue in the scene.");
				}
			}
			
			return sharedInstance;
		}
	}
	
	public static void addAction (System.Action theTask)
	{
		instance.workQueue.Add( theTask );
	}
	
	public static void addActionToFrontOfQueue (System.Action theTask)
	{
		// Inserting at index zero makes this the next task run, ahead of everything already
		// queued.
		instance.workQueue.Insert(0, theTask );
	}
	
	public static void halt ()
	{
		instance.working = false;
	}
	
	public static void resume()
	{
		instance.resumeQueue = true;
	}

	// Update is called once per frame
	public void Update () {
        // Resuming takes effect one frame late, since this frame returns without running a task.
        if (resumeQueue)
        {
            working = true;
            resumeQueue = false;
            return;
        }
        if (!working)
		{
			return;
		}

		if (workQueue.Count == 0)
		{
			return;
		}
		
		// The task is removed before it runs, so a task that inserts at the front of the queue
		// keeps the new task, and one that throws is not run again.
		System.Action task = workQueue[0];
		
		workQueue.RemoveAt(0);
		task();
	}

}
