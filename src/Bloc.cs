/*
 * Marks a level block with a kind and a color, and turns the hero reaching that block into a round
 * result through the shared Game instance.
 */
using UnityEngine;

public class Bloc : MonoBehaviour 
{
	#region VARIABLES	
	
	#endregion

	#region PROPERTIES
	public enum BLOC_TYPE 
	{
		NORMAL = 0,
		KILL_UP = 1,
		KILL_DOWN = 2,
		KILL_LEFT = 3,
		KILL_RIGHT = 4,
		START = 5,
		END = 6,
		UP_GOING_CUBE = 7,
		DOWN_GOING_CUBE = 8,
		LEFT_GOING_CUBE = 9,
		RIGHT_GOING_CUBE = 10,
		WHITE  = 11,
		NORMAL_NO_COLIDE = 12,
	}
	
	public BLOC_TYPE type;
	
	public Color typeColor;
	#endregion

	#region CONSTRUCTOR
	
	#endregion
	
	#region OTHER FUNCTIONS
	#endregion
		
	#region UNITY FUNCTIONS
	#endregion
	
	/// <summary>
	/// END calls Victoire and each of the four KILL kinds calls Defaite; every other kind falls
	/// through the switch and does nothing.
	/// </summary>
	public void DoAction(){
		switch(type){
		case BLOC_TYPE.END : 
			Game.instance.Victoire();
			break;
		case BLOC_TYPE.KILL_UP : 
		case BLOC_TYPE.KILL_DOWN : 
		case BLOC_TYPE.KILL_LEFT : 
		case BLOC_TYPE.KILL_RIGHT : 
			Game.instance.Defaite();
			break;
		}
	}
	
	#region EVENTS
	#endregion
}
