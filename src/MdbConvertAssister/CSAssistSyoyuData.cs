/*
 * Holds one public untyped ArrayList that other code fills and reads directly.
 */
using System.Windows.Forms;
using System.Collections;

namespace MdbConvertAssister
{
    public class CSAssistSyoyuData
    {

        public System.Collections.ArrayList m_OneRecordDatas;

        //コンストラクタ
        public CSAssistSyoyuData()
            : base()
        {
            // Starts empty, so callers can add without first checking for null.
            m_OneRecordDatas = new System.Collections.ArrayList();

        }

    }
}
