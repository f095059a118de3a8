/*
 * Rewrites a bundle URI whose host is in the aeb list into a package URI built from the instance's
 * string fields. When the scheme, the aec switch or the host rules the rewrite out, it returns
 * ServerQueue.keywordsList instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    public class AssemblyService
	{
		public List<string> aea = new List<string>();
		public List<string> aeb = new List<string>();
		public string keywordsList;
		public string pathHandle;
		public string userData;
		public string versionLength;
		public static string nodeMap;
		public bool aec = true;
		public AssemblyService()
		{
			this.userData = "CORE";
			this.aeb.Add("libraries");
			this.aeb.Add("site");
			this.aeb.Add("license");
		}
		public Uri ReduceMethod(Uri uri)
		{
			Uri result = ServerQueue.keywordsList;
			if (uri.Scheme.StartsWith("bundle") && this.aec && this.aeb.Contains(uri.Host))
			{
				// The placeholders are out of order, so keywordsList comes before versionLength in
				// the path, and the whole string is lowercased.
				string uriString = string.Format("bundle://pkg-{0}-{1}.packages.example/{3}/{2}", new object[]
				{
					this.userData,
					this.pathHandle,
					this.versionLength,
					this.keywordsList
				}).ToLower();
				string host = uri.Host;
				if (!string.IsNullOrEmpty(AssemblyService.nodeMap) && uri.Host.StartsWith("pkg-"))
				{
					// Replaces the "pkg" prefix with nodeMap, e.g. host pkg-abc with nodeMap "m"
					// gives m-abc.
					host = AssemblyService.nodeMap + "-" + uri.Host.Substring(4);
				}
				string absolutePath = uri.AbsolutePath;
				string path = uriString + absolutePath;
				if (!string.IsNullOrEmpty(uri.Query))
				{
					path = path + uri.Query;
				}
				result = new Uri(new Uri(uri.Scheme + "://" + host), path);
			}
			return result;
		}
	}
}
