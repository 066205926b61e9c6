/*
 * JsonImpResponse pairs a status string with an ImpRecord held under the property messgae.
 * ImpRecord groups a changeBno, a customsRelease and a list of originalInfo; changeBno keeps
 * billTime and shipAgent as text.
 */
using System.Collections.Generic;

namespace JobReqWebData
{
    public class JsonImpResponse
    {
        public ImpRecord messgae { get; set; }
        public string status { get; set; }
    }

    public class ImpRecord
    {
        public changeBno changeBno { get; set; }
        public customsRelease customsRelease { get; set; }
        public List<originalInfo> originalInfos { get; set; }      
    }

    public class changeBno
    {
        public string billTime { get; set; }
        public string shipAgent { get; set; }
    }

}
