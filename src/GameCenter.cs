/*
 * On Awake, initializes GameCenterController and logs in with a null argument; on request, opens
 * its leaderboard.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour {

	void Awake()
	{
		GameCenterController.Initialize();
		GameCenterController.LogIn(null);
	}
		

	public void OnShowLoaderBoardUI(){
		GameCenterController.Open_Leaderboard();
	}

}
