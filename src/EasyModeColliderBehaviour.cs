/*
 * Toggles an obstacle: disabling turns off its BoxCollider and shrinks its navmesh cut to zero,
 * and enabling restores both. With automatic set, the obstacle is disabled at start in every
 * difficulty above EASY.
 */
using UnityEngine;

public class EasyModeColliderBehaviour : MonoBehaviour {
    public Vector2 rect;
    public bool automatic;
    void Awake()
    {
        // Captured in Awake, before Start can disable it, so rect keeps the original size that
        // DoEnable restores.
        if(GetComponent<Pathfinding.NavmeshCut>())
        rect = GetComponent<Pathfinding.NavmeshCut>().rectangleSize;
    }
	void Start ()
	{
		if(automatic && VariablesGlobales.difficultyMode > (int)Difficulty.EASY)
		DoDisable();
	}
	
	public void DoDisable()
	{
		if(GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		
		if(GetComponent<Pathfinding.NavmeshCut>())
		{
			GetComponent<Pathfinding.NavmeshCut>().rectangleSize = Vector2.zero;
			// ForceUpdate pushes the new size to the navmesh at once.
			GetComponent<Pathfinding.NavmeshCut>().ForceUpdate();
		}
		
	}
	
	public void DoEnable()
	{
		if(GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		
		if(GetComponent<Pathfinding.NavmeshCut>())
		{
			GetComponent<Pathfinding.NavmeshCut>().rectangleSize = rect;
			GetComponent<Pathfinding.NavmeshCut>().ForceUpdate();
		}
		
	}
}
