/*
 * Holds per-car tuning values; the constructor sets five of them to 1.0 and puddleIgnore to 0.0.
 */
using UnityEngine;

public class CarAbility
{
	public float carDestroyScore;
	public float scoreAdd;
	public float goldAdd;
	public float puddleIgnore;
	public float expGain;
	public float feverTimeInc;
	
	public CarAbility()
	{
		carDestroyScore = 1.0f;
		scoreAdd = 1.0f;
		goldAdd = 1.0f;
		puddleIgnore = 0.0f;
		expGain = 1.0f;
		feverTimeInc = 1.0f;
    }
}
