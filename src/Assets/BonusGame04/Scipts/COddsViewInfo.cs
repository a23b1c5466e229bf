/*
 * Lays out a fixed number of payout items evenly along the segment from m_v3StartPos to m_v3EndPos
 * and moves them as an external distance grows, wrapping each back to the start after it passes
 * the end. Each item is an SOddsViewInfo whose signed distance in [-D, 0] (D being the segment
 * length) sets its position, tilt and scale, and whose iViewInfoIndex selects the payout shown.
 * createOddsViewInfo builds the items, and the setters supply the round, level, stop distance and
 * fixed result. setOddsViewByExternalDistance is then called with increasing distances, and
 * getOddsViewInfo reads the items.
 */
using System;
using UnityEngine;
using Public;

namespace BonusGame04
{
	/// <summary>
	/// クラス名：配当View情報
	/// クラス説明・引数：配当View情報クラス
	/// </summary>
	public class COddsViewInfo : MonoBehaviour
	{
        /// <summary>
		/// 構成：View情報を集めるための構成
		/// </summary>
		public struct SOddsViewInfo
		{
			/// <summary>
			/// Signed distance measured from the end point: 0 at m_v3EndPos and -D at m_v3StartPos.
			/// </summary>
			public float fDistance;
			public int iViewInfoIndex;
			public Vector3 v3Position;
			public Vector3 v3Rotation;
			public Vector3 v3Scale;
			/// <summary>
			/// Write-only shortcut that sets a uniform x/y scale and keeps z at 1.
			/// </summary>
			public float fScale
			{
				set
				{
					this.v3Scale = new Vector3(value, value, 1.0f);
				}
			}

            public SOddsViewInfo(float _fdistance, int _iViewInfoIndex, Vector3 _v3Position, Vector3 _v3Rotation, float _fScale)
            {
                this.fDistance = _fdistance;
                this.iViewInfoIndex = _iViewInfoIndex;
                this.v3Position = _v3Position;
                this.v3Rotation = _v3Rotation;
                this.v3Scale = new Vector3(_fScale, _fScale, 1f);
            }
		}

        /// <summary>座標：開始点</summary>
		[SerializeField]
        private Vector3 m_v3StartPos = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>座標：終了点</summary>
		[SerializeField]
		private Vector3 m_v3EndPos = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>大きさ：開始の大きさ</summary>
		[SerializeField]
		private float m_fStartScale = 0.3f;
        /// <summary>大きさ：終了の大きさ</summary>
		[SerializeField]
		private float m_fEndScale = 1.0f;
		/// <summary>ルール：抽選の割合表示ルール</summary>
		private readonly float[] m_fAryRadomRule = new float[]{ 0.2f, 0.4f, 0.55f, 0.7f, 0.8f, 0.9f, 0.95f, 1.0f };

		/// <summary>
		/// 逆関数用距離索引のリスト
		/// </summary>
		private SOddsViewInfo[] m_sAryOddsViewInfo;

		/// <summary>座標：開始点から終了点までの差</summary>
		private Vector3 m_v3DeltaPos = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>角度：カメラの視角</summary>
		private float m_fAngle = 65;

        /// <summary>距離：開始点から終了点まで</summary>
		private float m_fStarEndDistance;
        /// <summary>距離：最初のエグセルのリセット距離</summary>
		private float m_fStopDistance;
        /// <summary>距離：前のリセット距離から今までの差を計算</summary>
		private float m_fPreExternalDistance;
        /// <summary>距離：エグセル間の距離</summary>
		private float m_fUnitDistance;

        /// <summary>数量：次回でシングルリセット配当索引</summary>
		private int m_iNowOddsUpIndex;
        /// <summary>数量：配当エグセル数</summary>
		private int m_iOddsLength;
        /// <summary>数量：リセットの回数</summary>
		private int m_iRound;
		/// <summary>数量：レベル</summary>
		private int m_iLevel;
        /// <summary>数量：目標配当の索引</summary>
		private int m_iResultTargetOdds;
        /// <summary>数量：当選配当の図柄群の配列索引</summary>
		private int m_iResultInfoIndex;

		/// <summary>
		/// 処理名：初期化
		/// 説明：配当View情報を初期化する
		/// </summary>
        public void createOddsViewInfo(int _iOddsLength, int _iViewInfoLength)
		{
			// initViewData must run first because the distances below use m_fStarEndDistance.
			this.initViewData(_iOddsLength, _iViewInfoLength);
			this.m_sAryOddsViewInfo = new SOddsViewInfo[_iOddsLength];
			for(int i = 0; i < _iOddsLength; i++)
			{
				// Items start evenly spaced behind the end point; for example, with D=100 and four
				// items the distances are 0, -25, -50 and -75.
				float fDistance = -this.m_fStarEndDistance * i / _iOddsLength;
				this.m_sAryOddsViewInfo[i] = newOddsViewInfoByDistance(fDistance);
            }
		}

		/// <summary>
		/// 処理名：初期化
		/// 説明：ルールによって計算して初期化
		/// </summary>
		/// <param name="_iOddsLength">配当エグセル数</param>
		/// <param name="_iViewInfoLength">配当View数量</param>
		private void initViewData(int _iOddsLength, int _iViewInfoLength)
		{
            this.m_iOddsLength = _iOddsLength; ;
            this.m_v3DeltaPos = this.m_v3EndPos - this.m_v3StartPos;
            this.m_fStarEndDistance = Vector3.Distance(this.m_v3EndPos, this.m_v3StartPos);
            // One unit is the gap between neighbouring items, and it is also the growth in
            // external distance that triggers one payout reassignment.
            this.m_fUnitDistance = this.m_fStarEndDistance / this.m_iOddsLength;
            // Tilt in degrees taken from the segment's vertical component: a segment running
            // straight down (delta y = -D) gives 0, and a horizontal one gives 90.
            this.m_fAngle = Mathf.Acos(-this.m_v3DeltaPos.y / this.m_fStarEndDistance) * Mathf.Rad2Deg;
            // Resets the lap counters so that a new run starts from index 0 and zero distance.
            this.resetViewInfoCount();
		}

        /// <summary>
        /// 処理名：抽選のプロセス
        /// 処理説明・引数：リーチのレベルを設定
        /// </summary>
        /// <param name="_iRound">リーチのレトライの回数</param>
        public void setRound(int _iRound)
		{
            this.m_iRound = _iRound;
		}

		/// <summary>
		/// 処理名：抽選のプロセス
		/// 処理説明・引数：リーチのレベルを設定
		/// </summary>
		/// <param name="_iLevel">レベル</param>
		public void setLevel(int _iLevel)
		{
			this.m_iLevel = _iLevel;
		}

        /// <summary>
        /// 処理名：配当View情報の作成
        /// 処理説明・引数：距離から配当View情報を作成
        /// </summary>
		private SOddsViewInfo newOddsViewInfoByDistance(float _fDistance)
		{
			SOddsViewInfo sOddsViewInfo = new SOddsViewInfo(
                _fDistance,
                this.getRadomResult(),
                this.getPositionByDistance(_fDistance),
                this.getRotation(),
                this.getScaleByDistance(_fDistance));
			return sOddsViewInfo;
		}

        /// <summary>
        /// 処理名：配置計算
        /// 処理説明・引数：距離から配置計算
        /// </summary>
        /// <param name="_fDistance">距離</param>
        /// <returns>座標</returns>
		private Vector3 getPositionByDistance(float _fDistance)
		{
			Vector3 v3Position = new Vector3(0.0f, 0.0f, 0.0f);
			if(this.m_fStarEndDistance != 0.0f)
			{
				// Linear interpolation measured from the end: distance 0 gives m_v3EndPos, and -D
				// gives m_v3EndPos minus the delta, which is m_v3StartPos.
				v3Position = m_v3EndPos + m_v3DeltaPos * (_fDistance / m_fStarEndDistance);
			}
			return v3Position;
		}

        /// <summary>
        /// 処理名：配置計算
        /// 処理説明・引数：配置計算
        /// </summary>
        /// <returns>角度</returns>
		private Vector3 getRotation()
		{
            return new Vector3(this.m_fAngle, 0.0f, 0.0f); 
		}

        /// <summary>
        /// 処理名：大きさ計算
        /// 処理説明・引数：距離から大きさ計算
        /// </summary>
        /// <param name="_fDistance">距離</param>
        /// <returns>大きさ計算</returns>
		private float getScaleByDistance(float _fDistance)
		{
            // Linear in distance like the position: 0 gives m_fEndScale and -D gives
            // m_fStartScale; for example, with 0.3 and 1.0, distance -D/2 gives 1.0 - 0.5*0.7 =
            // 0.65.
            return (this.m_fEndScale + (_fDistance / this.m_fStarEndDistance) * (this.m_fEndScale - this.m_fStartScale));
		}

		/// <summary>
		/// 処理名：配列照会
		/// 処理説明・引数：配列照会
		/// </summary>
		/// <param name="_iViewIndex">View配列索引</param>
		/// <returns>配当のView情報</returns>
		public SOddsViewInfo getOddsViewInfo(int _iViewIndex)
		{
			// An out-of-range index returns a default struct with zero distance, index, position,
			// rotation and scale. Because the struct is a value type, changing the returned copy
			// does not alter the stored item.
			SOddsViewInfo sOddsViewInfoBuffer = new SOddsViewInfo();
			if (0 <= _iViewIndex)
			{
				if(_iViewIndex < this.m_sAryOddsViewInfo.Length)
				{
					sOddsViewInfoBuffer = this.m_sAryOddsViewInfo[_iViewIndex];
				}
			}
			return sOddsViewInfoBuffer;
		}

		/// <summary>
		/// 処理名：実行設定
		/// 処理説明・引数：実行設定
		/// </summary>
		/// <param name="_fStopDistance">距離</param>
		public void setStopDistance(float _fStopDistance)
		{
			this.m_fStopDistance = _fStopDistance;
		}

        /// <summary>
        /// 処理名：最終目標配当の設定
        /// 処理説明・引数：最終目標配当の設定
        /// </summary>
		public void setResultTargetOdds(int _iOddsIndex)
        {
            this.m_iResultTargetOdds = _iOddsIndex;
        }
		/// <summary>
		/// 処理名：結果配当の図柄群設定
		/// 処理説明・引数：結果配当の図柄群設定
		/// </summary>
		public void setResultInfo(int _iResultInfoIndex)
        {
            this.m_iResultInfoIndex = _iResultInfoIndex;
        }
		
		/// <summary>
		/// 処理名：外部距離でViewの設定
		/// 処理説明・引数：外部距離でViewの設定
		/// </summary>
		/// <param name="_fExternalDistance">window外部距離</param>
		public void setOddsViewByExternalDistance(float _fExternalDistance)
		{
			// At most one payout is reassigned per call, and the threshold advances by one unit,
			// so a large jump is caught up over the following calls.
			if(_fExternalDistance - this.m_fPreExternalDistance > this.m_fUnitDistance)
			{
                this.setViewInfoIndexByExternalDistance(_fExternalDistance);
				this.m_fPreExternalDistance += this.m_fUnitDistance;
			}
			// Lap position of item 0; for example, D=100, four items and an external distance of
			// 130 give 30.
			float fDistance = _fExternalDistance % this.m_fStarEndDistance;
			for(int i = 0; i < this.m_iOddsLength; i++)
			{
				float fOddsDistance = fDistance - (this.m_fStarEndDistance * i / this.m_iOddsLength);
				if(fOddsDistance > 0.0f)
				{
					// For non-negative distances this keeps every item in (-D, 0]; continuing the
					// example, items 0 to 3 get -70, -95, -20 and -45.
					fOddsDistance -= this.m_fStarEndDistance;
				}
				this.setOddsViewByDistance(i, fOddsDistance);
			}
		}

		/// <summary>
		/// 処理名：外部距離でViewの切り替え
		/// 処理説明・引数：外部距離でViewの切り替え
		/// </summary>
		/// <param name="_fExternalDistance">window外部距離</param>
		private void setViewInfoIndexByExternalDistance(float _fExternalDistance)
		{
			// The index is advanced before use, so after a reset the first item reassigned is
			// index 1, and the cycle wraps from the last item back to 0.
			this.m_iNowOddsUpIndex++;
            if (this.m_iNowOddsUpIndex >= this.m_iOddsLength)
            {
                this.m_iNowOddsUpIndex = 0;
            }
            // In the final lap only the item whose index equals the target gets the fixed result;
            // every other reassignment draws at random again.
            if (this.isLastTurn(_fExternalDistance))
            {
                if(this.m_iNowOddsUpIndex == this.m_iResultTargetOdds)
                {
                    this.setOddsViewInfo(this.m_iNowOddsUpIndex, this.m_iResultInfoIndex);
                }
                else
                {
                    this.setOddsViewInfo(this.m_iNowOddsUpIndex, this.getRadomResult());
                }
             }
            else
            {
                this.setOddsViewInfo(this.m_iNowOddsUpIndex, this.getRadomResult());
            }
        }

        /// <summary>
        /// 処理名：配当View情報設定
        /// 処理説明・引数：配当View情報設定
        /// </summary>
        /// <param name="_iViewInfoIndex">View情報</param>
        private void setOddsViewInfo(int _iOddsIndex , int _iViewInfoIndex)
        {
			if(0 <= _iOddsIndex)
			{
				if(_iOddsIndex < this.m_sAryOddsViewInfo.Length)
				{
					this.m_sAryOddsViewInfo[_iOddsIndex].iViewInfoIndex = _iViewInfoIndex;
				}
			}
		}

		/// <summary>
		/// 処理名：距離変更でViewの変更
		/// 処理説明・引数：距離変更でViewの変更
		/// </summary>
		/// <param name="_iOddsIndex">配当索引</param>
		/// <param name="_fDistance">距離</param>
		private void setOddsViewByDistance(int _iOddsIndex , float _fDistance)
		{
			if(0 <= _iOddsIndex)
			{
				if(_iOddsIndex < this.m_sAryOddsViewInfo.Length)
				{
					this.m_sAryOddsViewInfo[_iOddsIndex].fDistance		= _fDistance;
					this.m_sAryOddsViewInfo[_iOddsIndex].v3Position		= this.getPositionByDistance(_fDistance);
					this.m_sAryOddsViewInfo[_iOddsIndex].v3Rotation		= getRotation();
					this.m_sAryOddsViewInfo[_iOddsIndex].fScale			= getScaleByDistance(_fDistance);

				}
			}
		}

		/// <summary>
		/// 最終ターンか判断
		/// </summary>
		/// <returns><c>true</c>, if last turn was ised, <c>false</c> otherwise.</returns>
		/// <param name="_fNowExternalDistance">N ow external distance.</param>
		private bool isLastTurn(float _fNowExternalDistance)
		{
			// True once the external distance is within one lap (D) of the stop distance; for
			// example, stop 500 and D 100 make it true from 400.
			return(_fNowExternalDistance >= this.m_fStopDistance - this.m_fStarEndDistance);
		}

        /// <summary>
        /// Returns the segment length D, the distance one item travels per lap.
        /// </summary>
        public float getOneTurnDistance()
        {
            return (this.m_fStarEndDistance);
        }

        /// <summary>
        /// 処理名：Viewリセット
        /// 処理説明・引数：Viewリセット
        /// </summary>
        public void resetViewInfoCount()
        {
            this.m_fPreExternalDistance = 0.0f;
            this.m_iNowOddsUpIndex = 0;
        }

		/// <summary>
		/// 抽選
		/// </summary>
		/// <returns>当選結果のView情報索引</returns>
		private int getRadomResult()
		{
			int _iResultIndex = 0;
			float _fRandomRate = UnityEngine.Random.Range(0.0f, 1.0f);
			// The thresholds are cumulative, so indices 0 to 7 come up with probabilities 0.2,
			// 0.2, 0.15, 0.15, 0.1, 0.1, 0.05 and 0.05; for example, 0.5 first fits 0.55 and gives
			// 2. The last threshold is 1.0, so every draw matches one.
			for(int i = 0; i < this.m_fAryRadomRule.Length; i++)
			{
				if(_fRandomRate <= this.m_fAryRadomRule[i])
				{
					_iResultIndex = i;
					break;
				}
			}
            // At a level below 2 in round 2, index 0 becomes 1, so it cannot be drawn then. Both
            // values come from setLevel and setRound, which must be set before the draws they
            // should affect, including those in createOddsViewInfo.
            if(_iResultIndex == 0 && this.m_iLevel < 2 && this.m_iRound == 2)
            {
                _iResultIndex++;
            }

			return _iResultIndex;
		}
	}
}
