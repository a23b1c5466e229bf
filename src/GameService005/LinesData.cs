/*
 * Holds one payline's state: a flag per cell of the 19-cell grid, visibility, bonus flag and
 * score.
 */
using UnityEngine;

namespace GameService005
{
	public class LinesData {
	 
		public bool[] singleLine = new bool[19];
		public bool beShow = false;
		public bool isBonus = false;
		public int score = 0;
	 
		//只用於Line切換...
		public bool tmpBeShow = false;
	 
	}
}
