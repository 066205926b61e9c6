/*
 * Wraps a list of PYTongGuanWuLiuZhuangTai rows that stays null until assigned; each row is all
 * text, keyed by GID and MBLNO, with CREATETIME stored as a string.
 */
using System.Collections.Generic;

namespace JobReqWebData
{
    public class SDITDSGROUP
    {
        public List<PYTongGuanWuLiuZhuangTai> PYTongGuanWuLiuZhuangTai { get; set; }
    }

    public class PYTongGuanWuLiuZhuangTai
    {

        public string GID { get; set; }
        public string MBLNO { get; set; }
        public string CBLG { get; set; }
        public string ZCWC { get; set; }
        public string ZXLG { get; set; }
        public string BGFX { get; set; }
        public string YDBK { get; set; }
        public string BGSB { get; set; }
        public string YPCD { get; set; }
        public string CREATETIME { get; set; }
    }
}
