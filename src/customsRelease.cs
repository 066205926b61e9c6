namespace JobReqWebData
{
    /// <summary>
    /// Plain data record for one customs release notice; customsNO is documented as the key. Every
    /// field is a string, so dates, weights and the status and type codes are kept exactly as
    /// received and never parsed or validated here. An empty customsStatus or permitType means no
    /// information, the same as code 9 for permitType.
    /// </summary>
    public class customsRelease
    {
        /// <summary>
        /// 放行通知书号，主键
        /// </summary>
        public string customsNO { get; set; }

        /// <summary>
        /// 分提单号
        /// </summary>
        public string fbno { get; set; }

        /// <summary>
        /// 船名
        /// </summary>
        public string vesselEN { get; set; }

        /// <summary>
        /// 航次
        /// </summary>
        public string voyage { get; set; }

        /// <summary>
        /// 《中华人民共和国海关关锁动态管理系统数据接口标记语言》规定国际海事组织规范的船舶识别号
        /// </summary>
        public string IMO { get; set; }

        /// <summary>
        /// 海关编码
        /// </summary>
        public string customsCode { get; set; }

        /// <summary>
        /// 海关放行日期，格式yyyy-MM-dd
        /// </summary>
        public string permitTime { get; set; }

        /// <summary>
        /// 文号
        /// </summary>
        public string permitNum { get; set; }

        /// <summary>
        /// 集装箱柜号
        /// </summary>
        public string ctnNO { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public string weight { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public string roughWeight { get; set; }

        /// <summary>
        /// 海关放行是否受理标志
        /// OK：放行
        /// CHK：抽查
        /// HCHK：查验
        /// 空值：无信息
        /// </summary>
        public string customsStatus { get; set; }

        /// <summary>
        /// 海关放行指令类型
        /// 1：直接放行
        /// 2：封识放行
        /// 3：铁路
        /// 4：口岸报关
        /// 9：无信息
        /// 空值：无信息
        /// </summary>
        public string permitType { get; set; }
    }
}
