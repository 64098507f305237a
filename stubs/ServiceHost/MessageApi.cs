// Part of the service host stand-in (see Program.cs): SMS (…/api/rest/rstf4w/my_send_sms) and app
// push (:8080/send_push_message.php). Nothing is sent; each message is written to the console.
using System;
using PelnoZa.VO;

namespace ServiceHost
{
    public class MessageApi
    {
        public MessageApi(Host host)
        {
            host.Add("POST", "rstf4w/my_send_sms", SendSms);
            host.Add("POST", "/send_push_message.php", SendPush);
        }

        private object SendSms(Call call)
        {
            Console.WriteLine("SMS from {0} to {1}: {2}", call["senderPhoneNumber"], call["receiverPhoneNumber"], call["smsContent"]);
            return Json.Result(!string.IsNullOrEmpty(call["receiverPhoneNumber"]));
        }

        private object SendPush(Call call)
        {
            Console.WriteLine("Push to {0} ({1}): {2}", call["USER_ID"], call["MESSAGE_TYPE"], call["MESSAGE"]);
            return new PhpJsonData() { result = 0 };
        }
    }
}
