/*
 * Streams a UnityWebRequest download straight into a file instead of memory, counting received
 * bytes and feeding each chunk to a CRC computer. The constructor creates the file,
 * ReceiveContentLength records the expected size, ReceiveData writes chunks and CompleteContent
 * closes the stream. GetData returns null because no data is kept in memory.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Experimental.Networking;

public class FileStreamDownloadHandleScript : DownloadHandlerScript
{
    private const int BUFFER_SIZE = 32 * 1024;  // 32KB

    private Stream m_fileStream;
    private readonly string m_filePath;
    /// <summary>
    /// Stays zero until the server reports a content length.
    /// </summary>
    private int m_contentsBytes;
    private int m_downloadedBytes;

    readonly ReuseCrc32 m_crcComputer;
    
    public FileStreamDownloadHandleScript(string filePath)
    {
        m_filePath = filePath;
        m_fileStream = File.Create(m_filePath, BUFFER_SIZE);    // 기존에 존재하면 덮어씌워짐
        m_downloadedBytes = 0;
        m_crcComputer = new ReuseCrc32();
    }

    public string FilePath {
        get { return m_filePath; }
    }

    public int DownloadBytes
    {
        get { return m_downloadedBytes; }
    }

    public int ContentsBytes
    {
        get { return m_contentsBytes; }
    }

    public uint Crc
    {
        // Uses the first four bytes of the hash, read in the machine's byte order.
        get { return BitConverter.ToUInt32(m_crcComputer.Hash, 0); }
    }

    protected override byte[] GetData()
    {
        return null;
    }

    public void CloseStream()
    {
        // Later calls do nothing once the stream is null, so it can be closed before
        // CompleteContent runs.
        if (m_fileStream != null)
        {
            m_fileStream.Flush();
            m_fileStream.Close();
            m_fileStream = null;
        }
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        // A false return makes Unity stop receiving, so an empty chunk ends the download.
        if (data == null || data.Length < 1)
        {
            return false;
        }

        // Large chunks are written in BUFFER_SIZE pieces; for example, 80000 bytes go out as
        // 32768, 32768 and 14464.
        if (dataLength > BUFFER_SIZE)
        {
            int bytesLeft = dataLength;
            int partStartPos = 0;
            while (bytesLeft > 0)
            {
                int partSize = Mathf.Min(BUFFER_SIZE, bytesLeft);
                m_fileStream.Write(data, partStartPos, partSize);
                bytesLeft -= partSize;
                partStartPos += partSize;
            }
        }
        else
        {
            m_fileStream.Write(data, 0, dataLength);
        }
        m_downloadedBytes += dataLength;
        // The CRC is updated with each whole chunk in arrival order.
        m_crcComputer.ComputeHash(data, 0, dataLength);

        return true;
    }

    protected override void CompleteContent()
    {
        CloseStream();
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        m_contentsBytes = contentLength;
    }
}
