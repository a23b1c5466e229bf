using UnityEngine;
using Public;

namespace GameService005
{
	public class OddsData {

        /// <summary>
        /// Indexed by icon key. Row 0 is all zero. Rows 1 to 8 have 3 entries and row 9 has 17, so
        /// callers must bound each row separately. For example, iconBase[1][2] = 200.
        /// </summary>
        public static int[][] iconBase=new int[][]{ 	    
		new int[]{0,0,0}, 				//ICON_KEY_00
		new int[]{10,30,200},	    	//ICON_KEY_01 //熊
		new int[]{6,20,100},	        //ICON_KEY_02 //兔子
		new int[]{4,10,60},	       		//ICON_KEY_03 //魚
		new int[]{3,8,40},	    		//ICON_KEY_04 //狗
		new int[]{2,6,20},	    		//ICON_KEY_05 //倉鼠
		new int[]{2,6,20},	      		//ICON_KEY_06 //雞
		new int[]{1,3,10},	   			//ICON_KEY_07 //櫻桃
		new int[]{1,3,10},				//ICON_KEY_08 //蘋果
		new int[]{4,10,20,40,80,120,160,200,240,300,400,500,600,700,800,1000,1200} //ICON_KEY_09 //金幣
	   };	   
	}
}
