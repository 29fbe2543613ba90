/*
 * Drives a booster effect made of two particle children and up to four alternative mesh children,
 * all found by name in Awake. SetBBType sets the particle size of the first child, SetBBKind shows
 * one mesh and recolours both particle children, and SetMeshObject keeps at most one mesh active.
 * currentType and currentKind cache the last applied values so repeated calls skip the particle
 * work. OnEnable reapplies the cached kind's mesh and OnDisable hides every mesh.
 */
using UnityEngine;

public class BoosterBase : MonoBehaviour {
	public int	currentType	= 0;
	public int	currentKind	= -1;

	public GameObject		base1		;
	public GameObject		base2		;
	/// <summary>
	/// Slot i holds the child whose name contains "Mesh" and the digit i+1; empty slots stay null
	/// and are skipped by SetMeshObject.
	/// </summary>
	public GameObject[]	meshObject	= new GameObject[4];

	void Awake ()
	{                                                       // 自分の子要素のオブジェクト
		// Children are tested in order, so a later child with a matching name replaces an earlier
		// one.
		for(int i = 0; i < this.transform.childCount; i++){
			  Transform t = this.transform.GetChild(i);
			if(t != null){
				if(t.name == "boost_base1"){				// 子要素のオブジェクトの名前が「boost_base1」の時
					base1 = t.gameObject;					// boost_base1を取得
				}else if(t.name == "boost_base2"){			// 子要素のオブジェクトの名前が「boost_base2」の時
					base2 = t.gameObject;					// boost_base2を取得
				}else if(t.name.Contains("Mesh")){			// 子要素のオブジェクトの名前に「Mesh」が含まれていた時
					// Digits are tested 1 to 4 in order, so a name holding both "1" and "2" lands
					// in slot 0; a "Mesh" name with none of these digits is ignored.
					if(t.name.Contains("1")){				// 子要素のオブジェクトの名前に「1」が含まれていた時
						meshObject[0] = t.gameObject;		// Meshを取得
					}else if(t.name.Contains("2")){			// 子要素のオブジェクトの名前に「2」が含まれていた時
						meshObject[1] = t.gameObject;		// Meshを取得
					}else if(t.name.Contains("3")){			// 子要素のオブジェクトの名前に「3」が含まれていた時
						meshObject[2] = t.gameObject;		// Meshを取得
					}else if(t.name.Contains("4")){			// 子要素のオブジェクトの名前に「4」が含まれていた時
						meshObject[3] = t.gameObject;		// Meshを取得
					}
				}
			}
		}
		// Starts with every mesh hidden; index -1 turns none back on.
		SetMeshObject(-1,false);
	}

	void OnEnable()
	{
		// With the initial kind of -1 this only hides the meshes; after SetBBKind it reshows the
		// mesh for the last kind.
		SetMeshObject(currentKind,true);
	}

	void OnDisable()
	{
		SetMeshObject(-1,false);
	}
	
	// エフェクト情報を更新
	public void	SetBBType(int type)
	{
		// Nothing happens until Awake has found boost_base1.
		if(base1 != null)
		{
			// currentType starts at 0, so a first call with 0 changes nothing and keeps the
			// emitter's own size. Types other than 0 or 1 are stored but leave the size as it was.
			if(currentType != type)		// 現在のブースタータイプと違っている時
			{
				currentType	= type;		// 現在のタイプを取得
				// ブースターの大きさを設定
				switch(currentType){
				case 0:
					base1.GetComponent<ParticleEmitter>().minSize = 14;
					base1.GetComponent<ParticleEmitter>().maxSize = 14;
					break;
				case 1:
					base1.GetComponent<ParticleEmitter>().minSize = 30;
					base1.GetComponent<ParticleEmitter>().maxSize = 30;
					break;
				}
			}
		}
	}

	// 種類を更新
	public void SetBBKind(int kind)
	{
		if(base1 != null)
		{
			// Runs before the kind check, so the mesh is reshown even when the kind is unchanged,
			// for example after SetMeshObject hid it.
			SetMeshObject(kind,true);
			
			if(currentKind != kind)		// 現在のキンドと違っている時
			{
				// A kind outside 0 to 3 is still stored but keeps the previous colours.
				currentKind	= kind;		// 次のキンドを取得
				
				switch(kind){
				case 0:
					{
						ParticleAnimator pa	= base1.GetComponent<ParticleAnimator>();		// 取得
						// Indices 0 to 4 are written, so the array needs at least five entries,
						// and the edited array is assigned back to the animator. The first child
						// gets a five-step gradient whose alpha rises to about 0.89 at step 1 and
						// fades to 0 at step 4.
						Color[] colors		= pa.colorAnimation;
						colors[0] = new Color(1.0f ,0.0f  ,0.0f  ,0.0f )	;					// 赤
						colors[1] = new Color(1.0f ,0.18823530f,0.0f     ,0.89019610f);
						colors[2] = new Color(1.0f ,0.0f  ,0.0f  ,0.06274510f);
						colors[3] = new Color(1.0f ,0.0f  ,0.0f  ,0.32549020f);
						colors[4] = new Color(1.0f ,0.0f  ,0.0f  ,0.0f );
						pa.colorAnimation = colors;
						
						// Only entry 2 of the second child's gradient is replaced; this child must
						// exist for kinds 0 to 3 because it is used without a null check.
						ParticleAnimator pa2 = base2.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors2	= pa2.colorAnimation;
						colors2[2] = new Color(1.0f ,0.13333334f,0.13333334f,1.0f );
						pa2.colorAnimation = colors2;
						break;
					}
				case 1:
					{
						ParticleAnimator pa = base1.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors = pa.colorAnimation;
						colors[0] = new Color(0.0f  ,0.0f  ,1.0f  ,0.0f );						// 青
						colors[1] = new Color(0.0f  ,0.32941177f,1.0f      ,0.89019610f );
						colors[2] = new Color(0.0f  ,0.0f  ,1.0f  ,0.06274510f );
						colors[3] = new Color(0.0f  ,0.0f  ,1.0f  ,0.32549020f );
						colors[4] = new Color(0.0f  ,0.0f  ,1.0f  ,0.0f );
						pa.colorAnimation = colors;
						
						ParticleAnimator pa2 = base2.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors2	= pa2.colorAnimation;
						colors2[2] = new Color(0.047058824f,0.32156864f ,1.0f      ,1.0f );
						pa2.colorAnimation = colors2;
						break;
					}
				case 2:
					{
						ParticleAnimator pa = base1.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors = pa.colorAnimation;
						colors[0] = new Color(1.0f  ,0.73333335f,0.0f ,0.0f );					// 黄色
						colors[1] = new Color(1.0f  ,0.56862745f,0.0f ,0.89019610f );
						colors[2] = new Color(1.0f  ,0.73333335f,0.0f ,0.06274510f );
						colors[3] = new Color(1.0f  ,0.73333335f,0.0f ,0.32549020f );
						colors[4] = new Color(1.0f  ,0.73333335f,0.0f ,0.0f );
						pa.colorAnimation = colors;
						
						ParticleAnimator pa2 = base2.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors2	= pa2.colorAnimation;
						colors2[2] = new Color(1.0f  ,0.98431370f,0.050980393f ,1.0f );
						pa2.colorAnimation = colors2;
						break;
					}
				case 3:
					{
						ParticleAnimator pa = base1.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors = pa.colorAnimation;
						colors[0] = new Color(1.0f  ,0.0f  ,1.0f      ,0.0f );					// 紫
						colors[1] = new Color(0.56862745f,0.18039216f,1.0f           ,0.89019610f );
						colors[2] = new Color(1.0f  ,0.0f  ,1.0f      ,0.06274510f );
						colors[3] = new Color(1.0f  ,0.0f  ,1.0f      ,0.32549020f);
						colors[4] = new Color(1.0f  ,0.0f  ,1.0f      ,0.0f );
						pa.colorAnimation = colors;
						
						ParticleAnimator pa2 = base2.GetComponent<ParticleAnimator>();			// 取得
						Color[] colors2	= pa2.colorAnimation;
						colors2[2] = new Color(0.6784314f  ,0.13333334f,1.0f ,1.0f );
						pa2.colorAnimation = colors2;
						break;
					}
				}
			}
		}
	}
	
	// メッシュを設定
	public void SetMeshObject(int index, bool enable)
	{
		// Hides all four slots first so at most one mesh remains active.
		for(int i = 0;i < 4;i++){
			if(meshObject[i] != null){
				meshObject[i].SetActiveRecursively(false);
			}
		}
		// A negative index leaves everything hidden; the index must be below 4, the array length.
		// With enable false the chosen mesh stays hidden too.
		if( 0 <= index && meshObject[index] != null ){
			meshObject[index].SetActiveRecursively(enable);
		}
	}
}
