/*
 * Plain classes that Newtonsoft.Json fills from the remote services' replies; property names match
 * JSON keys, which Newtonsoft compares case-insensitively by default. JsonResponse is the root of
 * the reply read by JobGetData, with lists of the PY classes and a YGTGroup of QdPort lists. For
 * the types JobGetData stores, the class name is also the SQL table name and each property name is
 * a column name. Renaming either one changes the SQL that JobGetData builds. Most fields are
 * strings, so values are kept as text.
 */
using System;
using System.Collections.Generic;

namespace JobReqWebData
{
    /// <summary>
    /// Reads only status from a reply; any other keys are ignored during deserialization.
    /// </summary>
    public class JsonStatusResponse
    {
        public string status { get; set; }
    }
    /// <summary>
    /// 接收报文
    /// </summary>
    public class JsonETAResponse
    {
        /// <summary>
        /// Here message is a list of YZETAData records rather than text, unlike the message strings
        /// read by the send jobs.
        /// </summary>
        public List<YZETAData> message { get; set; }

        public string status { get; set; }
    }

    /// <summary>
    /// One record in JsonETAResponse.message. Every field, including ETA, ETD and create_time, is
    /// kept as a string, so no date conversion happens here.
    /// </summary>
    public class YZETAData
    {
        public string GID { get; set; }
        public string BWDM1 { get; set; }
        public string CIMO { get; set; }
        public string ETD { get; set; }
        public string ETA { get; set; }
        public string CKHC { get; set; }
        public string CMDM { get; set; }
        public string CYR { get; set; }
        public string DGBZ { get; set; }
        public string JKHC { get; set; }
        public string SJDGSJ { get; set; }
        public string SJLGSJ { get; set; }
        public string SXJSSJ { get; set; }
        public string SXKSSJ { get; set; }
        public string YWCM { get; set; }
        public string ZWCM { get; set; }
        /// <summary>
        /// Spelled with an underscore, unlike CreateTime elsewhere. Letter case is forgiven when
        /// matching, but the JSON key must contain the underscore.
        /// </summary>
        public string create_time { get; set; }
    }
    public class JsonYZResponse
    {
        public List<YZCarrierData> YZ { get; set; }
    }

    /// <summary>
    /// Times such as DongTaiShiJian and CreateTime, and Timezone, are plain strings, so no
    /// conversion or time-zone handling happens during deserialization.
    /// </summary>
    public class YZCarrierData
    {
        public string GID { get; set; }
        public string MBLNO { get; set; }
        public string XiangHao { get; set; }
        public string YARDNAME { get; set; }
        public string CUSTNAME { get; set; }
        public string DongTaiShiJian { get; set; }
        public string DiDian { get; set; }
        public string DongTai { get; set; }
        public string status { get; set; }
        public string ChuanMing { get; set; }
        public string HangCi { get; set; }
        public string ishppen { get; set; }
        public string remarks { get; set; }
        public string Timezone { get; set; }
        public string CreateTime { get; set; }
    }

    /// <summary>
    /// 接收报文
    /// </summary>
    public class JsonResponse
    {
        public List<PYChangZhanTiDanHaoData> TD { get; set; }

        /// <summary>
        /// Each list is null when its key is absent from the reply. JobGetData iterates XD, WL, the
        /// YGT lists and SDITDS without null checks, so those keys must be present; an empty array
        /// is fine.
        /// </summary>
        public List<PYChangZhanXiangHaoData> XD { get; set; }

        public List<PYChangZhanFenDanHaoData> FD { get; set; }

        public List<PYWuLiuXinXiWangData> WL { get; set; }

        /// <summary>
        /// If the key is missing, YGT is null and JobGetData fails at the first YGT list, rolling
        /// back the whole run.
        /// </summary>
        public YGTGroup YGT { get; set; }

        /// <summary>
        /// The element type name PYTongGuanWuLiuZhuangTai is the table these rows go to, keyed on
        /// MBLNO.
        /// </summary>
        public List<PYTongGuanWuLiuZhuangTai> SDITDS { get; set; }

    }

    public class PYChangZhanFenDanHaoData
    {
        public string GID { get; set; }
        public string MBLNO { get; set; }
        public string YARDNAME { get; set; }
        public string FDH { get; set; }
        public string XiangHao { get; set; }
        public string XiangXing { get; set; }
        public string QianFeng { get; set; }
        public string JianShu { get; set; }
        public string BaoZhuang { get; set; }
        public string ZhongLiang { get; set; }
        public string ChiMa { get; set; }
        /// <summary>
        /// A non-nullable DateTime: a missing key leaves DateTime.MinValue, and a JSON null makes
        /// deserialization of the whole reply fail.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// 拼柜信息--提单汇总信息
    /// </summary>
    public class PYChangZhanTiDanHaoData
    {
        public string GID { get; set; }
        public string CZNAME { get; set; }
        public string YARDNAME { get; set; }
        public string ChuanMing_En { get; set; }
        public string ChuanMing_Cn { get; set; }
        public string HangCi { get; set; }
        public string HaiGuanHangCi { get; set; }
        public string HangXian { get; set; }
        public string MBLNO { get; set; }
        public string XiangXing { get; set; }
        public string XiangLiang { get; set; }
        public string MuDiGang { get; set; }
        public string ZhongZhuanGang { get; set; }
        public string JiGangKaiShiShiJian { get; set; }
        public string JiGangJieShuShiJian { get; set; }
        public string ChuanGongSi { get; set; }
        public string TongGuanFangShi { get; set; }
        public DateTime CreateTime { get; set; }
        public string XieHuoGang { get; set; }
        public string KaoGangMaTou { get; set; }
        public string ZhuangChuanMaTou { get; set; }
        public string SongHuoDiZhi { get; set; }
        public string LiHuoSongHuoChangQu { get; set; }
        public string JieGangShiJian { get; set; }
    }
    /// <summary>
    /// 拼柜信息--箱号汇总信息
    /// </summary>
    public class PYChangZhanXiangHaoData
    {
        public string GID { get; set; }
        public string MBLNO { get; set; }
        public string YARDNAME { get; set; }
        /// <summary>
        /// JobGetData keys this class on XiangHao, so each stored item first deletes rows of
        /// PYChangZhanXiangHaoData with the same XiangHao.
        /// </summary>
        public string XiangHao { get; set; }
        public string XiangXing { get; set; }
        public string FengHao { get; set; }
        public string NeiDianWaiDian { get; set; }
        /// <summary>
        /// Weights such as XiangPiZhong, HuoZhong, ZongZhong and VGM are strings, so they are
        /// stored as text and never checked as numbers.
        /// </summary>
        public string XiangPiZhong { get; set; }
        public string HuoZhong { get; set; }
        public string ZongZhong { get; set; }
        public string VGM { get; set; }
        public string CheHao { get; set; }
        public string TiXiangShiJian { get; set; }
        public string FanChangShiJian { get; set; }
        public string JiGangShiJian { get; set; }
        public string HuaBo { get; set; }
        public string ZhiDingXiangHaoTiXiangChangQu { get; set; }
        public string ShangJianXiangHao { get; set; }
        public string ISFanChang { get; set; }
        public string ISTiXiang { get; set; }
        /// <summary>
        /// JobGetData stores this through Convert.ToString, so it reaches the column as text in the
        /// current culture's date format, including the MinValue default when the key was missing.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// 拼柜信息--物流信息汇总信息
    /// </summary>
    public class PYWuLiuXinXiWangData
    {
        public string GID { get; set; }
        /// <summary>
        /// MBLNO is the delete key JobGetData uses for this class.
        /// </summary>
        public string MBLNO { get; set; }
        public string CZNAME { get; set; }
        public string HuoWuZhuangTai { get; set; }
        public string ShenBaoXiangShu { get; set; }
        public string JianShu { get; set; }
        public string ZhongLiang { get; set; }
        public string YuPeiShiJian { get; set; }
        public string YuPeiJieGuo { get; set; }
        public string YunDiShiJian { get; set; }
        public string YunDiJieGuo { get; set; }
        public string FangXingShiJian { get; set; }
        public string FangXingZhuangTai { get; set; }
        public string ZhuangZaiShiJian { get; set; }
        public string ZhuangZaiJieGuo { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// Each property name equals its element type name. JobGetData uses the element type name as
    /// the table name, so QdPortChuanBoJiHua rows go to table QdPortChuanBoJiHua.
    /// </summary>
    public class YGTGroup
    {
        /// <summary>
        /// Stored by JobGetData keyed on TDH.
        /// </summary>
        public List<QdPortChuanBoJiHua> QdPortChuanBoJiHua { get; set; }
        public List<QdPortDanPiaoChuKouBGDFX> QdPortDanPiaoChuKouBGDFX { get; set; }
        /// <summary>
        /// Stored by JobGetData keyed on XH, as are the YDBG and ZZFX lists.
        /// </summary>
        public List<QdPortDanPiaoChuKouMTXX> QdPortDanPiaoChuKouMTXX { get; set; }
        public List<QdPortDanPiaoChuKouWLLH> QdPortDanPiaoChuKouWLLH { get; set; }
        public List<QdPortDanPiaoChuKouWLSH> QdPortDanPiaoChuKouWLSH { get; set; }
        public List<QdPortDanPiaoChuKouYDBG> QdPortDanPiaoChuKouYDBG { get; set; }
        public List<QdPortDanPiaoChuKouZXD> QdPortDanPiaoChuKouZXD { get; set; }
        public List<QdPortDanPiaoChuKouZZFX> QdPortDanPiaoChuKouZZFX { get; set; }
        public List<QdPortDanPiaoJinKouHGBGDFX> QdPortDanPiaoJinKouHGBGDFX { get; set; }
    }


    /// <summary> 
    ///深湾口岸船舶计划表
    /// </summary> 


    public class QdPortChuanBoJiHua
    {
        public string GID { get; set; }
        /// <summary>
        /// BWDM 船舶代码
        /// </summary>
        public string BWDM1 { get; set; }
        /// <summary>
        /// CIMO
        /// </summary>
        public string CIMO { get; set; }
        /// <summary>
        /// CKHC 船代公司
        /// </summary>
        public string CKHC { get; set; }
        /// <summary>
        /// CMDM 船名代码
        /// </summary>
        public string CMDM { get; set; }
        /// <summary>
        /// CYR
        /// </summary>
        public string CYR { get; set; }
        /// <summary>
        /// DGBZ
        /// </summary>
        public string DGBZ { get; set; }
        /// <summary>
        /// DLWZ
        /// </summary>
        public string DLWZ { get; set; }
        /// <summary>
        /// ETA
        /// </summary>
        public string ETA { get; set; }
        /// <summary>
        /// ETD
        /// </summary>
        public string ETD { get; set; }
        /// <summary>
        /// HXDM 航线代码
        /// </summary>
        public string HXDM { get; set; }
        /// <summary>
        /// HXZM
        /// </summary>
        public string HXZM { get; set; }
        /// <summary>
        /// JKDL
        /// </summary>
        public string JKDL { get; set; }
        /// <summary>
        /// JKHC
        /// </summary>
        public string JKHC { get; set; }
        /// <summary>
        /// Nullable, unlike CreateTime in the PY classes: a JSON null is accepted, and
        /// Convert.ToString turns it into an empty string on insert.
        /// </summary>
        public System.Nullable<System.DateTime> CreateTime { get; set; }
        /// <summary>
        /// NWM
        /// </summary>
        public string NWM { get; set; }
        /// <summary>
        /// SJDGSJ 实际到港时间
        /// </summary>
        public string SJDGSJ { get; set; }
        /// <summary>
        /// SJLGSJ
        /// </summary>
        public string SJLGSJ { get; set; }
        /// <summary>
        /// SXJSSJ
        /// </summary>
        public string SXJSSJ { get; set; }
        /// <summary>
        /// SXKSSJ
        /// </summary>
        public string SXKSSJ { get; set; }
        /// <summary>
        /// YWCM
        /// </summary>
        public string YWCM { get; set; }
        /// <summary>
        /// ZWCM
        /// </summary>
        public string ZWCM { get; set; }
        /// <summary>
        /// TDH 提单号
        /// </summary>
        public string TDH { get; set; }

    }
    /// <summary>
    /// 蛇口口岸船舶计划表
    /// 使用时修改属性都改为对应子节点名称
    /// 新增属性(GID 自动生成供关联)、CreateTime
    /// </summary>
    public class QdPortDanChuanChuKouKLBJH
    {
        public string GID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string MTMC { get; set; }
        public string SHIPNAME { get; set; }
        public string ESHIPNAME { get; set; }
        public string VOYAGE { get; set; }
        public string VOYAGE_EXP { get; set; }
        /// <summary>
        /// PLANDATE and the *_PLANTIME fields are strings, so the values keep whatever format the
        /// service sends.
        /// </summary>
        public string PLANDATE { get; set; }
        public string KB_BERTHNO { get; set; }
        public string KB_PLANTIME { get; set; }
        public string YB_BERTHNO { get; set; }
        public string YB_PLANTIME { get; set; }
        public string LG_BERTHNO { get; set; }
        public string LG_PLANTIME { get; set; }
        public string UNITID { get; set; }
        /// <summary>
        /// Nullable like the QdPortChuanBoJiHua CreateTime, so a missing or null value deserializes
        /// without error.
        /// </summary>
        public System.Nullable<System.DateTime> CreateTime { get; set; }
        /// <summary>
        /// 提单号
        /// </summary>
        public string ZTDH { get; set; }
        /// <summary>
        /// Plain strings with no key role here; they are filled only when the reply carries keys of
        /// the same names.
        /// </summary>
        public string YWCM { get; set; }
        public string HC { get; set; }

    }
}
