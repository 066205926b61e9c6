-- JobReqWebData: the tables that the jobs and their settings (quartz_jobs.xml) read and write.
-- Plain SQL Server DDL; the SQL Server stand-in in stubs/ runs it on a new database.

-- JobGetData: XD, keyed by XiangHao
CREATE TABLE PYChangZhanXiangHaoData (
    GID nvarchar(200),
    MBLNO nvarchar(200),
    YARDNAME nvarchar(200),
    XiangHao nvarchar(200),
    XiangXing nvarchar(200),
    FengHao nvarchar(200),
    NeiDianWaiDian nvarchar(200),
    XiangPiZhong nvarchar(200),
    HuoZhong nvarchar(200),
    ZongZhong nvarchar(200),
    VGM nvarchar(200),
    CheHao nvarchar(200),
    TiXiangShiJian nvarchar(200),
    FanChangShiJian nvarchar(200),
    JiGangShiJian nvarchar(200),
    HuaBo nvarchar(200),
    ZhiDingXiangHaoTiXiangChangQu nvarchar(200),
    ShangJianXiangHao nvarchar(200),
    ISFanChang nvarchar(200),
    ISTiXiang nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: WL, keyed by MBLNO
CREATE TABLE PYWuLiuXinXiWangData (
    GID nvarchar(200),
    MBLNO nvarchar(200),
    CZNAME nvarchar(200),
    HuoWuZhuangTai nvarchar(200),
    ShenBaoXiangShu nvarchar(200),
    JianShu nvarchar(200),
    ZhongLiang nvarchar(200),
    YuPeiShiJian nvarchar(200),
    YuPeiJieGuo nvarchar(200),
    YunDiShiJian nvarchar(200),
    YunDiJieGuo nvarchar(200),
    FangXingShiJian nvarchar(200),
    FangXingZhuangTai nvarchar(200),
    ZhuangZaiShiJian nvarchar(200),
    ZhuangZaiJieGuo nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: YGT.QdPortChuanBoJiHua, keyed by TDH
CREATE TABLE QdPortChuanBoJiHua (
    GID nvarchar(200),
    BWDM1 nvarchar(200),
    CIMO nvarchar(200),
    CKHC nvarchar(200),
    CMDM nvarchar(200),
    CYR nvarchar(200),
    DGBZ nvarchar(200),
    DLWZ nvarchar(200),
    ETA nvarchar(200),
    ETD nvarchar(200),
    HXDM nvarchar(200),
    HXZM nvarchar(200),
    JKDL nvarchar(200),
    JKHC nvarchar(200),
    CreateTime nvarchar(200),
    NWM nvarchar(200),
    SJDGSJ nvarchar(200),
    SJLGSJ nvarchar(200),
    SXJSSJ nvarchar(200),
    SXKSSJ nvarchar(200),
    YWCM nvarchar(200),
    ZWCM nvarchar(200),
    TDH nvarchar(200)
);

-- JobGetData: YGT.QdPortDanPiaoChuKouBGDFX, keyed by TDH
CREATE TABLE QdPortDanPiaoChuKouBGDFX (
    GID nvarchar(200),
    NET_WT nvarchar(200),
    ENTRY_ID nvarchar(200),
    CIMO nvarchar(200),
    WAREHOUSE_CODE nvarchar(200),
    VOYAGE_NO nvarchar(200),
    CONTA_ID nvarchar(200),
    PASS_PACK_NO nvarchar(200),
    INSERTSJ nvarchar(200),
    GROS_WT nvarchar(200),
    BILL_NO nvarchar(200),
    R_DATE nvarchar(200),
    IMPORT_DATETIME nvarchar(200),
    I_E_PORT nvarchar(200),
    FLAGHT_NO nvarchar(200),
    TDH nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: YGT.QdPortDanPiaoChuKouMTXX, keyed by XH
CREATE TABLE QdPortDanPiaoChuKouMTXX (
    GID nvarchar(200),
    JCGSJ nvarchar(200),
    SJRGSJ1 nvarchar(200),
    MTMC nvarchar(200),
    XH nvarchar(200),
    XSGSM nvarchar(200),
    SJRGSJ nvarchar(200),
    DCT nvarchar(200),
    ZHGM nvarchar(200),
    NWM nvarchar(200),
    GLDW nvarchar(200),
    LXLBMC nvarchar(200),
    XPZ nvarchar(200),
    INSERTSJ nvarchar(200),
    MTDM nvarchar(200),
    LXLB nvarchar(200),
    XZMC nvarchar(200),
    XHGYM nvarchar(200),
    QFH1 nvarchar(200),
    DQZTMC nvarchar(200),
    FXBZ nvarchar(200),
    TSZZXQMC nvarchar(200),
    CKHC nvarchar(200),
    JKHC nvarchar(200),
    JKYWCM nvarchar(200),
    DQZT nvarchar(200),
    CGLB nvarchar(200),
    MZ nvarchar(200),
    XX nvarchar(200),
    CGMX nvarchar(200),
    KZ nvarchar(200),
    JKZWCM nvarchar(200),
    CKYWCM nvarchar(200),
    ZHGYM nvarchar(200),
    GLDWMC nvarchar(200),
    CC nvarchar(200),
    XZDM nvarchar(200),
    IMO nvarchar(200),
    TDH nvarchar(200),
    RGMX nvarchar(200),
    CKZWCM nvarchar(200),
    XHGM nvarchar(200),
    RGLB nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: YGT.QdPortDanPiaoChuKouYDBG, keyed by XH
CREATE TABLE QdPortDanPiaoChuKouYDBG (
    GID nvarchar(200),
    BWLX nvarchar(200),
    CIMO nvarchar(200),
    XHDDDSJ nvarchar(200),
    HCHBBH nvarchar(200),
    XH nvarchar(200),
    XHDDM nvarchar(200),
    HZSJ nvarchar(200),
    FSDW nvarchar(200),
    SBDHGDM nvarchar(200),
    FDH nvarchar(200),
    YWCM nvarchar(200),
    HZMS nvarchar(200),
    IMPORT_TIME nvarchar(200),
    XZDM nvarchar(200),
    TDH nvarchar(200),
    XHDGQDM nvarchar(200),
    ID nvarchar(200),
    INSERTSJ nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: YGT.QdPortDanPiaoChuKouZZFX, keyed by XH
CREATE TABLE QdPortDanPiaoChuKouZZFX (
    GID nvarchar(200),
    YWLX nvarchar(200),
    RDATE nvarchar(200),
    CIMO nvarchar(200),
    HCHC nvarchar(200),
    XH nvarchar(200),
    FXLBMC nvarchar(200),
    GQDM nvarchar(200),
    SCBZMC nvarchar(200),
    YWCM nvarchar(200),
    IMPORT_TIME nvarchar(200),
    TDH nvarchar(200),
    ID nvarchar(200),
    YWLXMC nvarchar(200),
    INSERTSJ nvarchar(200),
    CMHCXH nvarchar(200),
    FLDD nvarchar(200),
    CreateTime nvarchar(200)
);

-- JobGetData: SDITDS, keyed by MBLNO
CREATE TABLE PYTongGuanWuLiuZhuangTai (
    GID nvarchar(200),
    MBLNO nvarchar(200),
    CBLG nvarchar(200),
    ZCWC nvarchar(200),
    ZXLG nvarchar(200),
    BGFX nvarchar(200),
    YDBK nvarchar(200),
    BGSB nvarchar(200),
    YPCD nvarchar(200),
    CREATETIME nvarchar(200)
);

-- JobGetCarrierData: YZ, keyed by MBLNO, XiangHao and downloadtime
CREATE TABLE YZCarrierData (
    GID nvarchar(200),
    MBLNO nvarchar(200),
    XiangHao nvarchar(200),
    YARDNAME nvarchar(200),
    CUSTNAME nvarchar(200),
    DongTaiShiJian nvarchar(200),
    DiDian nvarchar(200),
    DongTai nvarchar(200),
    status nvarchar(200),
    ChuanMing nvarchar(200),
    HangCi nvarchar(200),
    ishppen nvarchar(200),
    remarks nvarchar(200),
    Timezone nvarchar(200),
    CreateTime nvarchar(200),
    downloadtime nvarchar(200)
);
-- 业务主表: bills. XMC_FEE_List reads BSNO, MBLNO, ETD, FORWARDER, CORPID, OP;
-- QuerySql and UpdateSql (quartz_jobs.xml) read and write VESSEL, VOYAGE, ETA, ATD.
CREATE TABLE op_seae (
    BSNO nvarchar(50),
    MBLNO nvarchar(50),
    ETD nvarchar(50),
    FORWARDER nvarchar(200),
    CORPID nvarchar(50),
    OP nvarchar(50),
    VESSEL nvarchar(100),
    VOYAGE nvarchar(50),
    ETA nvarchar(50),
    ATD nvarchar(50)
);

-- 任务表: one 外运账单 task per bill, written by JobXmcGet.
CREATE TABLE op_task (
    GID nvarchar(50),
    TASKNO nvarchar(50),
    TASKTYPE nvarchar(50),
    TASKSOURCE nvarchar(50),
    TASKSTATUS nvarchar(50),
    TASKTITLE nvarchar(200),
    CREATETIME nvarchar(50),
    CREATEUSER nvarchar(50),
    CREATER nvarchar(50),
    MBLNO nvarchar(50),
    BSNO nvarchar(50),
    TASKBEGINDATE nvarchar(50),
    CORPID nvarchar(50),
    OP nvarchar(50)
);

-- 费用表: the fees of a task (reportid = op_task.TASKNO), written by JobXmcGet.
CREATE TABLE t_ch_fee_edi (
    reportid nvarchar(50),
    类型 nvarchar(50),
    费用状态 nvarchar(50),
    编号 nvarchar(50),
    费用名称 nvarchar(200),
    结算单位 nvarchar(200),
    客户名称 nvarchar(200),
    标准 nvarchar(50),
    单价 nvarchar(50),
    数量 nvarchar(50),
    金额 nvarchar(50),
    币别 nvarchar(50),
    汇率 nvarchar(50),
    录入日期 nvarchar(50),
    提单号 nvarchar(50),
    发票号码 nvarchar(50)
);

-- 币种表
CREATE TABLE code_currency (
    GID nvarchar(50),
    CODENAME nvarchar(50)
);

-- 汇率表: CURRENCYID = code_currency.GID; a rate holds from STARTTIME to ENDTIME.
CREATE TABLE currency_exchange (
    GID nvarchar(50),
    CURRENCYID nvarchar(50),
    VALUE nvarchar(50),
    STARTTIME nvarchar(50),
    ENDTIME nvarchar(50)
);
