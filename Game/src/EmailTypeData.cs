using System.Collections.Generic;

/// <summary>
/// The mails of one type kept by MailModel.
/// </summary>
public class EmailTypeData
{
    public int type;
    public int num;
    public List<EmailValue> emailValue;
}
