/*
 * Data classes that hold records as text, one class per record kind. Every class has a string GID
 * and a CreateTime, and every other property is a string, so none of them parses or checks a value
 * and any date or number comparison needs parsing by the caller. Three classes declare CreateTime
 * as DateTime? and read null until it is set. The other eight use DateTime, which reads
 * DateTime.MinValue when unset, so an "unset" test there compares with MinValue rather than null.
 */
using System;

namespace JobReqWebData
{
    /// <summary>
    /// Shares GID, MTMC, YWCM, ZTDH and a nullable CreateTime with the two ZYJH and ZYQK classes
    /// below.
    /// </summary>
    public class QdPortDanChuanChuKouMTCQ
    {
        public string GID { get; set; }
        public string MTMC { get; set; }
        public string ZWCM { get; set; }
        public string YWCM { get; set; }
        public string JKHC { get; set; }
        public string CKHC { get; set; }
        public string ETA { get; set; }
        /// <summary>
        /// ETA and ETD are strings, so sorting or comparing them compares text rather than points
        /// in time.
        /// </summary>
        public string ETD { get; set; }
        public string SXKSSJ { get; set; }
        public string SXJSSJ { get; set; }
        public string CYR { get; set; }
        public string HXMC { get; set; }
        public string BWDM1 { get; set; }
        public string DGBZMC { get; set; }
        public string SJDGSJ { get; set; }
        public string SJLGSJ { get; set; }
        public string JKDLMC { get; set; }
        public string NWM { get; set; }
        public string GQDM { get; set; }
        public string CIMO { get; set; }
        /// <summary>
        /// Nullable, so a record never stamped reads null here.
        /// </summary>
        public DateTime? CreateTime { get; set; }

        public string ZTDH { get; set; }

    }

    /// <summary>
    /// 单船出口作业计划
    /// </summary>
    public class QdPortDanChuanChuKouZYJH
    {
        /// <summary>
        /// PLANDATE, BEGINTIME, ENDTIME and the other time fields are plain text with no format
        /// enforced.
        /// </summary>
        public string GID { get; set; }
        public string MTMC { get; set; }
        public string SHIPNAME { get; set; }
        public string ESHIPNAME { get; set; }
        public string VOYAGE { get; set; }
        public string VOYAGE_EXP { get; set; }
        public string PLANDATE { get; set; }
        public string CODE_MEAN_CN { get; set; }
        public string BERTH { get; set; }
        public string CARGONAME { get; set; }
        public string UNLOADID { get; set; }
        public string TOPORTIME { get; set; }
        public string BEGINTIME { get; set; }
        public string CAPACITY { get; set; }
        public string WORKTON { get; set; }
        public string DAYTON { get; set; }
        public string ENDTIME { get; set; }
        public string LEVPORTIME { get; set; }
        public string AGENTNAM { get; set; }

        /// <summary>
        /// Nullable like the other ChuanChuKou classes, unlike the DanPiao classes below.
        /// </summary>
        public DateTime? CreateTime { get; set; }
        public string ZTDH { get; set; }
        public string YWCM { get; set; }
        /// <summary>
        /// YWCM and HC sit after CreateTime and ZTDH; the same pair closes
        /// QdPortDanChuanChuKouZYQK.
        /// </summary>
        public string HC { get; set; }

    }

    /// <summary>
    /// 单船出口作业情况
    /// </summary>
    public class QdPortDanChuanChuKouZYQK
    {
        public string GID { get; set; }
        public string MTMC { get; set; }
        public string SHIPNAME { get; set; }
        public string ESHIPNAME { get; set; }
        public string VOYAGE { get; set; }
        public string VOYAGE_EXP { get; set; }
        public string WORKDATE1 { get; set; }
        public string WORKDATE2 { get; set; }
        public string UNITNAME { get; set; }
        public string BERTHNO { get; set; }
        public string CARGONAME { get; set; }
        public string UNLOADID { get; set; }
        public string ALLTON { get; set; }
        public string CLASSTON { get; set; }
        public string SURTON { get; set; }

        /// <summary>
        /// Nullable; reads null until assigned.
        /// </summary>
        public DateTime? CreateTime { get; set; }

        public string ZTDH { get; set; }
        public string YWCM { get; set; }
        public string HC { get; set; }

    }

    /// <summary>
    /// From here on, CreateTime is a non-nullable DateTime that defaults to DateTime.MinValue when
    /// not assigned.
    /// </summary>
    public class QdPortDanPiaoChuKouBGDFX
    {
        public string GID { get; set; }
        public string NET_WT { get; set; }
        public string ENTRY_ID { get; set; }
        public string CIMO { get; set; }
        public string WAREHOUSE_CODE { get; set; }
        public string VOYAGE_NO { get; set; }
        public string CONTA_ID { get; set; }
        public string PASS_PACK_NO { get; set; }
        /// <summary>
        /// INSERTSJ is a string kept apart from CreateTime; setting one does not set the other.
        /// </summary>
        public string INSERTSJ { get; set; }
        public string GROS_WT { get; set; }
        public string BILL_NO { get; set; }
        public string R_DATE { get; set; }
        public string IMPORT_DATETIME { get; set; }
        public string I_E_PORT { get; set; }
        public string FLAGHT_NO { get; set; }
        public string TDH { get; set; }


        /// <summary>
        /// Reads DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime CreateTime { get; set; }

    }

    /// <summary>
    /// Carries most of QdPortDanPiaoChuKouBGDFX's fields, but lacks CONTA_ID and IMPORT_DATETIME
    /// and adds FXLBMC and XH.
    /// </summary>
    public class QdPortDanPiaoJinKouHGBGDFX
    {
        public string GID { get; set; }
        public string TDH { get; set; }
        public string BILL_NO { get; set; }
        public string CIMO { get; set; }
        public string ENTRY_ID { get; set; }
        public string FLAGHT_NO { get; set; }
        public string FXLBMC { get; set; }
        public string GROS_WT { get; set; }
        public string INSERTSJ { get; set; }
        public string I_E_PORT { get; set; }
        public string NET_WT { get; set; }
        public string R_DATE { get; set; }
        public string PASS_PACK_NO { get; set; }
        public string VOYAGE_NO { get; set; }
        public string WAREHOUSE_CODE { get; set; }
        public string XH { get; set; }
     
        public DateTime CreateTime { get; set; }

    }

    /// <summary>
    /// Paired properties such as SJRGSJ and SJRGSJ1, LXLB and LXLBMC, DQZT and DQZTMC, and GLDW and
    /// GLDWMC are independent strings; filling one leaves the other empty.
    /// </summary>
    public class QdPortDanPiaoChuKouMTXX
    {
        public string GID { get; set; }
        public string JCGSJ { get; set; }
        public string SJRGSJ1 { get; set; }
        public string MTMC { get; set; }
        public string XH { get; set; }
        public string XSGSM { get; set; }
        public string SJRGSJ { get; set; }
        public string DCT { get; set; }
        public string ZHGM { get; set; }
        public string NWM { get; set; }
        public string GLDW { get; set; }
        public string LXLBMC { get; set; }
        public string XPZ { get; set; }
        public string INSERTSJ { get; set; }
        public string MTDM { get; set; }
        public string LXLB { get; set; }
        public string XZMC { get; set; }
        public string XHGYM { get; set; }
        public string QFH1 { get; set; }
        public string DQZTMC { get; set; }
        public string FXBZ { get; set; }
        public string TSZZXQMC { get; set; }
        public string CKHC { get; set; }
        public string JKHC { get; set; }
        public string JKYWCM { get; set; }
        public string DQZT { get; set; }
        public string CGLB { get; set; }
        public string MZ { get; set; }
        public string XX { get; set; }
        public string CGMX { get; set; }
        public string KZ { get; set; }
        public string JKZWCM { get; set; }
        public string CKYWCM { get; set; }
        public string ZHGYM { get; set; }
        public string GLDWMC { get; set; }
        public string CC { get; set; }
        public string XZDM { get; set; }
        public string IMO { get; set; }
        public string TDH { get; set; }
        public string RGMX { get; set; }
        public string CKZWCM { get; set; }
        public string XHGM { get; set; }
        public string RGLB { get; set; }
        /// <summary>
        /// Non-nullable, so a missing value shows as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }

    }

    /// <summary>
    /// 单票出口载货物流状态
    /// </summary>
    public class QdPortDanPiaoChuKouWLLH
    {
        /// <summary>
        /// Both GID and id are declared; C# treats them as separate properties.
        /// </summary>
        public string GID { get; set; }
        public string TRANSPORT_TOOL_COD { get; set; }
        public string CARGO_TOTAL_GROSS_WEIGHT { get; set; }
        public string CARGO_CUBE { get; set; }
        public string CONT_NO { get; set; }
        public string TRANSPORT_TOOL_NAME { get; set; }
        public string CARGO_NUMBER { get; set; }
        public string BWZL { get; set; }
        public string DECLARE_CUSTOMS_COD { get; set; }
        /// <summary>
        /// Lower-case id is distinct from GID and from the ID used in other classes.
        /// </summary>
        public string id { get; set; }
        public string LHLB { get; set; }
        public string EDI_FILE_READ_TIME { get; set; }
        public string INSERTSJ { get; set; }
        public string VESSEL_VOYAGE_NUMBER { get; set; }
        public string RESPONSE_CONT_MSG { get; set; }
        public string BILL_NO { get; set; }
        public string RESPONSE_CONT_FILE_TIME { get; set; }
        public string TDH { get; set; }

        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 单票出口出口舱单
    /// </summary>
    public class QdPortDanPiaoChuKouWLSH
    {
        /// <summary>
        /// MAIN_BILL_NO, BILL_NO and TDH are three separate strings with no link kept between them.
        /// </summary>
        public string GID { get; set; }
        public string GQDM { get; set; }
        public string YWCM { get; set; }
        public string IMPORT_TIME { get; set; }
        public string CIMO { get; set; }
        public string HC { get; set; }
        public string MTMC { get; set; }
        public string MAIN_BILL_NO { get; set; }
        public string XH { get; set; }
        public string BILL_NO { get; set; }
        public string TDH { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class QdPortDanPiaoChuKouYDBG
    {
        /// <summary>
        /// Declares both GID and ID as independent strings.
        /// </summary>
        public string GID { get; set; }
        public string BWLX { get; set; }
        public string CIMO { get; set; }
        public string XHDDDSJ { get; set; }
        public string HCHBBH { get; set; }
        public string XH { get; set; }
        public string XHDDM { get; set; }
        public string HZSJ { get; set; }
        public string FSDW { get; set; }
        public string SBDHGDM { get; set; }
        public string FDH { get; set; }
        public string YWCM { get; set; }
        public string HZMS { get; set; }
        public string IMPORT_TIME { get; set; }
        public string XZDM { get; set; }
        public string TDH { get; set; }
        public string XHDGQDM { get; set; }
        public string ID { get; set; }
        public string INSERTSJ { get; set; }




        /// <summary>
        /// Defaults to DateTime.MinValue when unset.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 单票出口装箱单
    /// </summary>
    public class QdPortDanPiaoChuKouZXD
    {
        /// <summary>
        /// TDH and XSTDH are separate strings; neither is derived from the other.
        /// </summary>
        public string GID { get; set; }
        public string YWCM { get; set; }
        public string XZDM { get; set; }
        public string CC { get; set; }
        public string XX { get; set; }
        public string MTMC { get; set; }
        public string TDH { get; set; }
        public string HCHC { get; set; }
        public string INSERTSJ { get; set; }
        public string XH { get; set; }
        public string XSGSM { get; set; }
        public string XHGM { get; set; }
        public string CMDM { get; set; }
        public string XSTDH { get; set; }
        public string ZWCM { get; set; }

        public DateTime CreateTime { get; set; }

    }

    public class QdPortDanPiaoChuKouZZFX
    {
        /// <summary>
        /// Declares GID and ID separately, as QdPortDanPiaoChuKouYDBG does.
        /// </summary>
        public string GID { get; set; }
        public string YWLX { get; set; }
        public string RDATE { get; set; }
        public string CIMO { get; set; }
        public string HCHC { get; set; }
        public string XH { get; set; }
        public string FXLBMC { get; set; }
        public string GQDM { get; set; }
        public string SCBZMC { get; set; }
        public string YWCM { get; set; }
        public string IMPORT_TIME { get; set; }
        public string TDH { get; set; }
        public string ID { get; set; }
        public string YWLXMC { get; set; }
        public string INSERTSJ { get; set; }


        /// <summary>
        /// CMHCXH and FLDD are ordinary strings like the rest; their separate position has no
        /// effect on behaviour.
        /// </summary>
        public string CMHCXH { get; set; }
        public string FLDD { get; set; }




        /// <summary>
        /// Non-nullable; an unset record reads DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
