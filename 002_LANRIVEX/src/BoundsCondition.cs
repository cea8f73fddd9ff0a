using UnityEngine;

/// <summary>
/// BoundsCheckerが描画物1つ毎に呼ぶ畳み込み: これまでの値とその描画物から次の値を返す
/// </summary>
public delegate float BoundsCondition(float init, Renderer renderer);
