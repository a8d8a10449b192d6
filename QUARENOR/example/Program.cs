using System;
using System.Data;
using QUARENOR.Migration.Cloud;

// The README's example of the QUARENOR library: a job log created, updated and listed; an EML stored, then asked about.
class Program
{
    static void Main()
    {
        // Returns the new log's id, which the update and the listing below both use.
        string logId = AppsStorageEngine.Initiate("example.com", "ann", "/data/ann.nsf", "");
        AppsStorageEngine.UpdateUserLog(logId, "12", "3", "4", "1");
        foreach (DataRow row in AppsStorageEngine.GetUserLogList(logId).Rows)
        {
            Console.WriteLine(string.Join(" | ", row.ItemArray));
        }

        // The log id in the subject makes the text differ from every earlier run.
        string eml = "From: ann@example.com\r\nTo: bob@example.com\r\nSubject: Hello " + logId + "\r\n\r\nSee you soon.\r\n";
        AppsStorageEngine.Store("example.com", "ann", "INBOX", eml);
        Console.WriteLine(AppsStorageEngine.IsDuplicateMail("example.com", "ann", "INBOX", eml));
        Console.WriteLine(AppsStorageEngine.IsDuplicateMail("example.com", "ann", "INBOX", eml.Replace("See you soon.", "See you later.")));
    }
}
