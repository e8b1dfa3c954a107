/*
 * On start, clears the puzzle_attention profile flag and saves if it was set. It then turns each
 * puzzle part image white when the profile property named after that part is non-zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class PuzzleScene : MonoBehaviour
    {
        public GameObject partsHolder;	
        private void Start () 
        {
		    //reset puzzle_attention
		    if( CProfileManager.getProperty("puzzle_attention") != 0)
		    {
			    CProfileManager.setProperty("puzzle_attention",0);
			    CProfileManager.saveProfile();
		    }
		
		    Image[] parts = partsHolder.GetComponentsInChildren<Image>();

		    //show complete parts
		    foreach( Image part in parts){
			    if(CProfileManager.getProperty(part.name) != 0)
			    {
				    part.color = Color.white;
			    }
		    }
	    }
    }
}
