using System;
using System.Reflection;
using Newtonsoft.Json;

namespace JaldaNo
{
    [Serializable]    
    [Obfuscation]
    public class MbsExecuteCommandResult
    {
        public int ResultCode = 0;
        public String ErrorMessage = string.Empty;

        public MbsExecuteCommandResult()
        {

        }

        public MbsExecuteCommandResult(String errorMessage)
        {
            ResultCode = 1;
            ErrorMessage = errorMessage;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

}
