/*
 * Measures elapsed milliseconds since the last _reset, using DateTime.Now file time in
 * 100-nanosecond ticks divided by 10000.
 */
using System;

namespace OpalCalc{
    public class wtimer{
        long start;

        public wtimer(){
            _reset();
        }

        /// <summary>
        /// Gives the total time for all iterations, not the time per call.
        /// </summary>
        public string FunctionTimer(Action function, int iterations=1){
            _reset();
            for (int i=0; i<iterations; i++){
                function();
            }
            return this.ToString();
        }

        public void _reset(){
            start = DateTime.Now.ToFileTimeUtc();
        }

        public long _elapsed(){
            return (DateTime.Now.ToFileTimeUtc()-start)/10000;
        }

        public override string ToString(){
            return ((DateTime.Now.ToFileTimeUtc()-start)/10000).ToString();
		}
    }
}
