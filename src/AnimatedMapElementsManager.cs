/*
 * Spawns an animated map element of a random type on a repeating countdown that starts once
 * loading ends, and builds straight ground-level paths between two points. Each time a countdown
 * finishes, it starts the next one and spawns one element. Spawned elements are parented under a
 * single container object created on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using UnityEngine.UI;
public class AnimatedMapElementsManager : LoadingStateHandler
{
	private bool initialized;
	
	private Transform animatedMapElementsContainer;
	
    protected override async Task OnLoaderKilled()
    {
        await base.OnLoaderKilled();
        // The first countdown lasts 5 to 19, since integer Random.Range excludes its upper bound;
        // later countdowns last 10 to 19.
        StartCountdown(UnityEngine.Random.Range(5, 20), CountDownCallBack, true);
    }
    
	private void CountDownCallBack(int remaining, int elapsed, int total)
    {
    	// Intermediate ticks are ignored; only the final tick restarts the countdown and spawns.
    	if(remaining > 0)
    		return;
    		
    	StopCountdown();
    	UnityEngine.Random.seed = TimeManagerCore.UtcNowTimestamp;
    	StartCountdown(UnityEngine.Random.Range(10, 20), CountDownCallBack, true);
    	ShowAnimatedMapElement(GetRandomAnimatedElementType());
    }
    
    private void ShowAnimatedMapElement(MapElement.Type type)
    {
    	var animatedMapElement = InitAnimatedMapElementPrefab();
    	animatedMapElement.Init(type);
    }
    
    private AnimatedMapElement InitAnimatedMapElementPrefab()
    {
    	// The container is created only on the first spawn and then reused.
    	if(!initialized)
    		CreateAnimatedMapElementsContainerObject();
    		
    	var element = ResourceManager.InstantiatePrefab("AnimatedMapElement", 
    		ResourceManager.PrefabType.buildings, false).GetComponent<AnimatedMapElement>();
    		
    	element._transform.SetParent(animatedMapElementsContainer, false);
    	return element;
    }

    private void CreateAnimatedMapElementsContainerObject()
    {
    	animatedMapElementsContainer = new GameObject("AnimatedMapElementsContainer").transform;
    	initialized = true;
    }
    
    private MapElement.Type GetRandomAnimatedElementType()
    {
    	// Yields type values 1100 through 1107.
    	return (MapElement.Type)UnityEngine.Random.Range(1100, 1108);
    }
    
    public static List<Vector3> CreatePath(Vector3 origin, Vector3 destination, int stepsCount = 1)
	{
		// After incrementing, stepsCount is the number of segments, so the default of 1 yields
		// three points: origin, midpoint and destination.
		stepsCount++;
	    // Distance and angle use only x and z, and every point gets a y of 0.
	    double distance = Math.Sqrt((origin.x - destination.x) * (origin.x - destination.x) +
	                                (origin.z - destination.z) * (origin.z - destination.z));
	    double stepLength = distance / (stepsCount);
	    double angle = Math.Atan2(destination.z - origin.z, destination.x - origin.x);
	    var output = new List<Vector3>(stepsCount + 1);
	    
	    for(int i = 0; i <= stepsCount; i++)
	    {
	    	output.Add(new Vector3(
	    		(float)(origin.x + i * stepLength * Math.Cos(angle)),
	    		0,
	    		(float)(origin.z + i * stepLength * Math.Sin(angle))));
	    }

	    return output;
	}
}
