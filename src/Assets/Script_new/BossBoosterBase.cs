/*
 * Finds two particle children and up to four mesh children by name, the same lookup the regular
 * booster uses, but only adjusts particle size and leaves mesh visibility untouched. SetBBType
 * sets the first child's emitter size to 14 for type 0 or 30 for type 1, skipping the work when
 * the type matches the cached currentType.
 */
using UnityEngine;

public class BossBoosterBase : MonoBehaviour
{
	public int currentType = 0;	// 現在のブースタータイプ
	public int currentKind = -1;	// 現在のブースターキンド
	
	public GameObject		base1			;	// ブースターエフェクトオブジェクト
	public GameObject		base2			;	// ブースターエフェクトオブジェクト
	public GameObject[]		meshObject	= new GameObject[4];	// ブースターメッシュオブジェクト
	
	void Awake ()
	{
		// 子要素のオブジェクトを取得
		for(int i = 0; i < this.transform.childCount; i++){
			Transform t = this.transform.GetChild(i);
			if(t != null){
				if(t.name == "boost_base1"){
					base1 = t.gameObject;
				}else if(t.name == "boost_base2"){
					base2 = t.gameObject;
				}else if(t.name.Contains("Mesh")){
					// Digits are tested 1 to 4 in order, so the first matching digit picks the
					// slot and a later child with a matching name replaces an earlier one.
					if(t.name.Contains("1")){
						meshObject[0] = t.gameObject;
					}else if(t.name.Contains("2")){
						meshObject[1] = t.gameObject;
					}else if(t.name.Contains("3")){
						meshObject[2] = t.gameObject;
					}else if(t.name.Contains("4")){
						meshObject[3] = t.gameObject;
					}
				}
			}
		}
	}
	
	// エフェクト情報を更新
	public void	SetBBType( int type )
	{
		if( base1 != null )
		{
			// currentType starts at 0, so a first call with 0 does nothing.
			if( currentType != type )	// 現在のブースタータイプと違っている時
			{
				currentType = type;		// タイプ更新
				switch ( currentType )	// ブースターの大きさを設定
				{
					case 0:
					{
						base1.GetComponent<ParticleEmitter>().minSize = 14;
						base1.GetComponent<ParticleEmitter>().maxSize = 14;
						break;
					}
					case 1:
					{
						base1.GetComponent<ParticleEmitter>().minSize = 30;
						base1.GetComponent<ParticleEmitter>().maxSize = 30;
						break;
					}
				}
			}
		}
	}
}
