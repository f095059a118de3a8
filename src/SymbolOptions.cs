/*
 * Opens a zip archive from bytes, an existing ZipFile or a stream, and serves its entries. It can
 * check each entry against a name=value list read from one named entry in the same archive. The
 * byte form first passes the data through RegistryDesigner.ClearOutline and rejects a null result;
 * the other forms skip that step. Once an archive is open, aef is true until IncreaseActivity
 * closes it. LoadPackage checks the whole archive, UnregisterView checks one entry as it reads it,
 * and HidePage returns entries unchecked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Seldevel.Common;

namespace IxdaRex
{
	public class SymbolOptions
	{
		public Dictionary<string, System.IO.MemoryStream> keywordsList;
		public string pathHandle = PageQueue.userData;
		private ZipFile _zipFile;
		public bool aef;
		public string aeg;
		private Dictionary<string, string> _signatures = new Dictionary<string, string>();
		private bool _verifySignatures = true;

		public SymbolOptions()
		{
		}

		public SymbolOptions(string keywordsList, byte[] pathHandle, bool userData = true)
		{
			// Must be set before ReduceMethod runs, because it decides whether the check list is
			// loaded while opening.
			_verifySignatures = userData;
			ReduceMethod(keywordsList, pathHandle);
		}

		public void ReduceMethod(string keywordsList, byte[] pathHandle)
		{
			try
			{
				aeg = keywordsList;
				byte[] data = RegistryDesigner.ClearOutline(pathHandle, ImageStream.ReduceMethod(15485));
				if (data == null)
				{
					// A null result aborts the load; the catch below wraps this error together
					// with aeg.
					throw new Exception(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(16953), aeg));
				}
				System.IO.MemoryStream baseStream = new System.IO.MemoryStream(data);
				// Sets a static value, so entry names are decoded as UTF-8 for every archive
				// opened after this.
				ZipConstants.DefaultCodePage = Encoding.UTF8.CodePage;
				_zipFile = new ZipFile(baseStream);
				if (_verifySignatures)
				{
					LoadSignatures();
				}
				aef = true;
			}
			catch (Exception ex)
			{
				// Every failure, including the one thrown above, surfaces as a new Exception that
				// keeps the original as InnerException.
				throw new Exception(ComponentDictionary.ReduceMethod(ImageStream.ReduceMethod(17010), aeg, ImageStream.ReduceMethod(3370), ex.Message), ex);
			}
		}

		public void UncheckGroup(ZipFile keywordsList)
		{
			// Uses the caller's ZipFile as given; IncreaseActivity later closes it.
			_zipFile = keywordsList;
			if (_verifySignatures)
			{
				LoadSignatures();
			}
			aef = true;
		}

		public void UpdateMemory(Stream keywordsList, bool pathHandle = true)
		{
			ZipConstants.DefaultCodePage = Encoding.UTF8.CodePage;
			_zipFile = new ZipFile(keywordsList);
			if (_verifySignatures)
			{
				LoadSignatures();
			}
			aef = true;
		}

		public bool LoadPackage()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>(_signatures);
			// Works on a copy of the list so each name is ticked off once. An entry missing from
			// the list fails, and so does a second entry with the same name. A name still
			// unmatched at the end fails too. Example: with list names a and b and an archive
			// holding the list entry plus a, a is removed, b remains, and the result is false.
			for (int i = 0; i < _zipFile.Count; i++)
			{
				ZipEntry entryByIndex = _zipFile[i];
				if (entryByIndex.Name.Equals(ImageStream.ReduceMethod(15751)))
				{
					continue;
				}
				if (!dictionary.Remove(entryByIndex.Name))
				{
					return false;
				}
				using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
				{
					_zipFile.GetInputStream(i).CopyTo(memoryStream);
					byte[] data = memoryStream.ToArray();
					if (!VerifyEntry(entryByIndex.Name, data))
					{
						return false;
					}
				}
			}
			return dictionary.Count == 0;
		}

		private void LoadSignatures()
		{
			// Cleared first so that reopening does not mix two lists; a name repeated within the
			// list makes Add throw.
			_signatures.Clear();
			using (StreamReader streamReader = new StreamReader(HidePage(ImageStream.ReduceMethod(15751))))
			{
				string line;
				while ((line = streamReader.ReadLine()) != null)
				{
					int num = line.IndexOf('=');
					// Splits at the first '=', so "a.txt=xy=" gives the key "a.txt" and the value
					// "xy=". Lines with no '=' or with an empty name are skipped.
					if (num > 0)
					{
						string text = line.Substring(0, num);
						string value = line.Substring(num + 1);
						_signatures.Add(text, value);
					}
				}
			}
		}

		private bool VerifyEntry(string keywordsList, byte[] pathHandle)
		{
			// A name absent from the list counts as failed.
			if (_signatures.TryGetValue(keywordsList, out var value))
			{
				byte[] signature = Convert.FromBase64String(value);
				return ToolbarInfo.UpdateMemory(pathHandle, signature, this.pathHandle);
			}
			return false;
		}

		public void IncreaseActivity()
		{
			if (_zipFile != null)
			{
				_zipFile.Close();
				_zipFile = null;
			}
			// Clears the loaded flag even when no archive was open.
			aef = false;
		}

		public byte[] UnregisterView(string keywordsList)
		{
			string upper = keywordsList.ToUpper();
			// The prefix is built from aeg and two fixed strings and compared with the upper-cased
			// name. Only the prefix is removed; the rest of the name keeps its original case.
			string text = ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(16325), aeg.ToUpper(), ImageStream.ReduceMethod(14896));
			if (upper.StartsWith(text))
			{
				keywordsList = keywordsList.Substring(text.Length);
			}
			using (Stream stream = HidePage(keywordsList))
			{
				using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
				{
					// The position is reset only when the stream allows seeking; otherwise it is
					// read from where it stands.
					if (stream.CanSeek)
					{
						stream.Position = 0L;
					}
					stream.CopyTo(memoryStream);
					byte[] array = memoryStream.ToArray();
					// With checking off, the bytes are returned unchecked. With it on, a mismatch
					// throws AspectEventArgs naming the entry.
					if (_verifySignatures && !VerifyEntry(keywordsList, array))
					{
						throw new AspectEventArgs(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(17069), keywordsList));
					}
					return array;
				}
			}
		}

		public Stream HidePage(string keywordsList)
		{
			// Throws when nothing is open, for example before any load or after IncreaseActivity.
			if (_zipFile == null)
			{
				throw new Exception(ImageStream.ReduceMethod(17134));
			}
			ZipEntry entry = _zipFile.GetEntry(keywordsList);
			if (entry == null)
			{
				throw new Exception(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(17195), keywordsList));
			}
			// The caller owns the returned stream and must dispose of it, as UnregisterView and
			// LoadSignatures do.
			return _zipFile.GetInputStream(entry);
		}
	}
}
