/*
 * Pairs a SQL string with a map from string keys to byte arrays, kept in plain properties with no
 * checks.
 */
using System.Collections.Generic;

namespace Common {
    public class ByteFileInsertPO {
        private string sql;
        /// <summary>
        /// Starts null, so Dic must be assigned before adding entries.
        /// </summary>
        private Dictionary<string, byte[]> dic;

        public string Sql {
            get {
                return sql;
            }
            set {
                sql = value;
            }
        }
        public Dictionary<string, byte[]> Dic {
            get {
                return dic;
            }
            set {
                dic = value;
            }
        }
    }
}
