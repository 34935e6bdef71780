/*
 * Pairs a file name with its content stream for uploading.
 */
namespace BrareVan.HelpDesk.Contracts;

public class Attachment
{
    public Attachment(string name, Stream data)
    {
        Name = name;
        Data = data;
    }

    public string Name { get; set; }
    public Stream Data { get; set; }
}
