/*
 * Tracks a barrier as a current and a maximum amount: Add raises it up to the maximum, Damage
 * spends it before anything passes on, and TurnEnd halves it, while the constructors, Update and
 * Set store both values without capping.
 */
namespace LANRIVEX.Units
{
    // HPバリア
    public class HpBarrier
    {
        public uint current;
        public uint max;

        public HpBarrier()
        {
            this.current = 0;
            this.max = 0;
        }

        public HpBarrier(uint current, uint max)
        {
            this.current = current;
            this.max = max;
        }

        // バリアが残っているかどうか
        public bool IsBarrier
        {
            get { return this.current != 0; }
        }

        // バリアを加算する
        public void Add(uint value)
        {
            // Example: current 30, max 50, Add(40) gives 70, which is clamped to 50.
            this.current += value;
            if (this.current > this.max) {
				this.current = this.max;
			}
        }

        // ダメージ演算してBarrier値を減らす
        public uint Damage(uint damage) {
			if(!this.IsBarrier) { return damage; }
			
			uint ret = 0;
			// Damage 80 against current 30 empties the barrier and returns 50; damage 20 leaves 10
			// and returns 0.
			if(damage > this.current) {
				ret = damage - this.current;
				this.current = 0;
			} else {
				this.current -= damage;
			}
			
			return ret;
		}
		
		public float LeftBarrierRatio() {
			return (float)this.current / (float)this.max;
		}

		// バリア情報更新
		public bool Update(uint current, uint max)
		{
			bool ret = false;
			
			if (this.current != current || this.max != max) ret = true;
			
			this.current = current;
			this.max = max;
			
			return ret;
		}
		
		public void TurnEnd() {
			if(this.current <= 0) { return; }
			
			// Integer halving: 7 becomes 3 and 1 becomes 0.
			this.current /= 2;
		}
		
		// バリア複製
		public void Set(HpBarrier barrier) {
			this.current = barrier.current;
			this.max = barrier.max;
		}
		
		// デバッグ用
		public override string ToString() {
			return "[Barrier:" + this.current + "," + this.max + "]";
		}
    }
}
