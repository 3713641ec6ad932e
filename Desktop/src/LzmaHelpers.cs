/// <summary>
/// Helpers for a twelve-value decoder state (0–11) and a clamped index. States below 7 mean the
/// last step was a literal. A literal step always moves the state into 0–6, and the match, rep and
/// short-rep updates always move it into 7–11. ToPosStateIndex subtracts 2 and caps the result at
/// 3.
/// </summary>
internal abstract class LzmaHelpers {
    public static uint ToPosStateIndex(uint a) {
        // Inputs below 2 wrap around as unsigned values and so return 3. For example, 4 gives 2
        // and 9 gives 3.
        a = a - 2u;
        if (a < 4u) {
            return a;
        }
        return 3u;
    }
    
    public struct LzmaState {
        public uint StateValue;

        public void Reset() {
            this.StateValue = 0u;
        }

        public void NextLiteralState() {
            if (this.StateValue < 4u) {
                this.StateValue = 0u;
                return;
            }
            // For example, 9 becomes 6 and 10 becomes 4.
            if (this.StateValue < 10u) {
                this.StateValue = this.StateValue - 3u;
                return;
            }
            this.StateValue = this.StateValue - 6u;
        }

        public void UpdateMatchState() {
            this.StateValue = ((uint)(this.StateValue < 7u ? 7 : 10));
        }

        public void UpdateRepState() {
            this.StateValue = ((uint)(this.StateValue < 7u ? 8 : 11));
        }

        public void UpdateShortRepState() {
            this.StateValue = ((uint)(this.StateValue < 7u ? 9 : 11));
        }

        public bool IsLiteral() {
            LzmaState a = this;
            return a.StateValue < 7u;
        }
    }
}
