/*
 * Keeps ten-entry easy and hard high-score tables, loaded from PlayerPrefs in Start and written
 * back on quit only if SaveScore set changed. SaveScore reads indexes 0 to 9, so Start must fill
 * the lists first.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameScore : MonoBehaviour {

protected bool changed;
[System.Serializable]
public class ScoreItem
{
	public string Name;
	public int Score;
	public float EndTime;
	
	public ScoreItem(string n,int s, float t)
	{
		this.Name = n;
		this.Score = s;
		this.EndTime = t;
	}
}

public List<ScoreItem> easyScoreList = new List<ScoreItem>();
public List<ScoreItem> hardScoreList = new List<ScoreItem>();

// Use this for initialization
void Start () {
		for(int i=0;i<10 ;i++)
		{
			// Missing keys default to descending scores, so i=3 gives 70000 and the table starts
			// sorted highest first.
			easyScoreList.Add(new ScoreItem(PlayerPrefs.GetString("scoreEasyName"+i,"AAAAA"),PlayerPrefs.GetInt("scoreEasyScore"+i,(10-i)*10000),PlayerPrefs.GetFloat("scoreEasyTime"+i,0f)));
			hardScoreList.Add(new ScoreItem(PlayerPrefs.GetString("scoreHardName"+i,"AAAAA"),PlayerPrefs.GetInt("scoreHardScore"+i,(10-i)*10000),PlayerPrefs.GetFloat("scoreHardTime"+i,0f)));
		}
}

void OnApplicationQuit() {
		if (!changed)
				return;
		
		for(int i=0;i<10 ;i++)
		{
				PlayerPrefs.SetString("scoreEasyName"+i,easyScoreList[i].Name);
				PlayerPrefs.SetString("scoreHardName"+i,hardScoreList[i].Name);

				PlayerPrefs.SetInt("scoreEasyScore"+i,easyScoreList[i].Score);
				PlayerPrefs.SetInt("scoreHardScore"+i,hardScoreList[i].Score);

				PlayerPrefs.SetFloat("scoreEasyTime"+i,easyScoreList[i].EndTime);
				PlayerPrefs.SetFloat("scoreHardTime"+i,hardScoreList[i].EndTime);
		}

		PlayerPrefs.Save();
		
}
// Update is called once per frame
void Update () {
	
}

/// <summary>
/// Any mode other than "scoreEasy" uses the hard table. A score equal to an entry goes above it;
/// 70000 lands at index 3 and shifts the rest down, and RemoveAt(10) drops the overflow so the
/// count stays ten. Returns true only for index 0.
/// </summary>
public bool SaveScore(string mode, string name,int score,float time)
{
		bool Top1 = false;
		if(mode == "scoreEasy")
		{
			for(int i = 0; i< 10;i++)
			{
				if(score >= easyScoreList[i].Score)
				{
					Top1 = (i == 0);
					easyScoreList.Insert(i,new ScoreItem(name,score,time));
					easyScoreList.RemoveAt(10);
					break;
				}
			}
		}
		else
		{
				for(int i = 0; i< 10;i++)
				{
					if(score >= hardScoreList[i].Score)
					{
						Top1 = (i == 0);
						hardScoreList.Insert(i,new ScoreItem(name,score,time));
						hardScoreList.RemoveAt(10);
						break;
					}
				}
		
		}
		changed = true;
		return Top1;
}


}
