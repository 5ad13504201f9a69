/*
 * Turns attachments dragged out of Outlook into files in the temp folder. Outlook drops them as
 * virtual files: a FileGroupDescriptor stream lists their names, and the FileContents format
 * yields each file's bytes by index. GetAttachedFiles writes those bytes to disk and returns the
 * paths in a list that deletes the files when it is disposed or finalized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using Cyvevia.Base.Services.DialogService;
using IDataObject = System.Windows.IDataObject;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model.Impl
{
	public static class OutlookDragAndDropHandler
	{
		/// <summary>
		/// The returned list must stay reachable while the files are needed, because its finalizer
		/// deletes them once the list is collected.
		/// </summary>
		private class TemporaryFilesTracker : List<string>, IDisposable
		{
			#region Disposable Members

			private bool disposed;

			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
					try
					{
						// The paths are copied and the list cleared first. Each delete has its own
						// catch, so one locked file does not stop the rest from being removed.
						string[] fileNames = ToArray();
						Clear();
						foreach (string fileName in fileNames)
						{
							try
							{
								if (File.Exists(fileName))
									File.Delete(fileName);
							} catch { }
						}
					} catch { }
				}
			}

			#endregion

			~TemporaryFilesTracker()
			{
				Dispose();
			}
		}

		public static IList<string> GetAttachedFiles(IDataObject dataObject)
		{
			var tempFiles = new TemporaryFilesTracker();
			try
			{
				string tempFile;
				foreach (KeyValuePair<string, byte[]> entry in GetFilesData(dataObject))
				{
					// Only the file name part is kept, so two attachments with the same name write
					// the same path and the later one overwrites the earlier. On any exception, a
					// message box shows it and the paths written so far are returned.
					tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(entry.Key));
					File.WriteAllBytes(tempFile, entry.Value);
					tempFiles.Add(tempFile);
				}
			}
			catch (Exception ex)
			{
				Cyvevia.Base.Services.DialogService.DialogProvider.MessageBox.Ok.Show(ex.Message, Cyvevia.Bureau.Base.Properties.ResourcesBureauBase.Drag_and_Drop, DialogServiceIconEnum.Error, false);
			}
			return tempFiles;
		}

		public static bool IsOutlookAttachment(IDataObject dataObject)
		{
			// An absent FileDrop format rules out ordinary file drags, which already carry real
			// paths.
			return dataObject != null && dataObject.GetDataPresent("FileGroupDescriptor") && dataObject.GetDataPresent("FileContents") && !dataObject.GetDataPresent("FileDrop");
		}

		private static KeyValuePair<string, byte[]>[] GetFilesData(IDataObject dataObject)
		{
			if (IsOutlookAttachment(dataObject))
				return GetFileNames(dataObject).Select((x, i) => new KeyValuePair<string, byte[]>(x, GetFileData(dataObject, i))).Where(x => x.Value != null).ToArray();
			return new KeyValuePair<string, byte[]>[]{};
		}

		private static string[] GetFileNames(IDataObject dataObject)
		{
			Stream stream = (Stream)dataObject.GetData("FileGroupDescriptor");
			try
			{
				// The descriptor is a 4-byte count followed by 332-byte entries, each with a
				// 260-character name starting at byte 72. A length of 668, for example, passes as
				// (668 - 4) % 332 = 0 and holds two entries.
				if ((stream.Length - 4) % 332 != 0)
					return new string[0];

				byte[] dwordBuffer = new byte[4];
				stream.Read(dwordBuffer, 0, 4);
				var fileNames = new string[BitConverter.ToInt32(dwordBuffer, 0)];
				byte[] fileDescriptorBuffer = new byte[332];
				// The count comes from the header. An entry whose read returns fewer than 332
				// bytes keeps a null name.
				for (int i = 0; i < fileNames.Length; i++)
					if (stream.Read(fileDescriptorBuffer, 0, 332) == 332)
						fileNames[i] = Encoding.Default.GetString(fileDescriptorBuffer, 72, 260).TrimEnd('\0');
				return fileNames;
			}
			finally
			{
				if (stream != null)
					stream.Dispose();
			}
		}

		private static byte[] GetFileData(IDataObject dataObject, int fileIndex)
		{
			byte[] fileData = null;
			FORMATETC fe = new FORMATETC
						   {
							   cfFormat = (short)DataFormats.GetDataFormat("FileContents").Id,
							   dwAspect = DVASPECT.DVASPECT_CONTENT,
							   lindex = fileIndex,
							   ptd = new IntPtr(0),
							   tymed = TYMED.TYMED_HGLOBAL | TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE
						   };

			STGMEDIUM stg;
			((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).GetData(ref fe, out stg);
			// Only a stream medium is read. Any other medium is freed through ReleaseStgMedium and
			// returns null, which GetFilesData filters out.
			if (stg.tymed != TYMED.TYMED_ISTREAM)
			{
				ReleaseStgMedium(ref stg);
				return null;
			}
			IStream istream = null;
			try
			{
				istream = (IStream)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(stg.unionmember);
				// The managed wrapper holds its own reference, so the medium's reference is
				// dropped here and the wrapper is released in the finally block.
				System.Runtime.InteropServices.Marshal.Release(stg.unionmember);

				System.Runtime.InteropServices.ComTypes.STATSTG iStreamStat;
				// Stat gives the stream size that sizes the buffer, which a single Read then
				// fills.
				istream.Stat(out iStreamStat, 0);
				fileData = new byte[iStreamStat.cbSize];
				istream.Read(fileData, fileData.Length, IntPtr.Zero);
			}
			finally
			{
				if (istream != null)
					System.Runtime.InteropServices.Marshal.ReleaseComObject(istream);
			}
			return fileData;
		}

		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
	}
}
