/*
 * Uploads a log file to a logs-service endpoint whose hostname is resolved through the script
 * engine, retrying up to three times. UploadAsync wraps SendLogFile, which posts the file's bytes
 * with trace, content-type and JSON metadata headers and returns the response body, used as the
 * result key alongside a Success or UploadFailed status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace Renlato.LogHelpers
{
	public static class LogUploader
	{
		private static readonly string serviceName = "logs";

		internal static readonly bool uploadEnabled;
		internal static readonly string uploadEndPoint;
		internal static readonly TimeSpan uploadTimeout = TimeSpan.FromSeconds(15);
		internal static readonly int uploadTryCount = 3;

		/// <summary>
		/// Runs once on first use of the class; if the formula or the constant parse throws, every
		/// later access to LogUploader throws a TypeInitializationException.
		/// </summary>
		static LogUploader()
		{
			var hostname = ScriptEngine.instance.EvaluateFormula(
				"get_service_hostname",
				new KeyValuePair<string, Variant>("service", new Variant(serviceName)),
				new KeyValuePair<string, Variant>("region", new Variant(AppController.instance.connection.ToString()))
			).AsString;

			uploadEndPoint = $"{hostname}/v1/upload";
			// Enabled only when the constant parses to exactly 1; a non-numeric value throws
			// during type initialization.
			uploadEnabled = int.Parse(ScriptEngine.instance.GetConstant("CLIENT_LOG_UPLOAD_ENABLED")) == 1;
		}

		internal static async Task<UploadResult> UploadAsync(string filePath, LogUploadMetadataModel metadata)
		{
			var result = new UploadResult();
			var key = string.Empty;
			var status = UploadStatus.UploadFailed;

			// Each failed attempt, such as an unreadable file or a timeout, is logged and retried;
			// after three failures the result holds an empty key and UploadFailed.
			for (int i = 0; i < uploadTryCount; i++)
			{
				try
				{
					byte[] fileBytes = File.ReadAllBytes(filePath);
					key = await SendLogFile(filePath, metadata);
					status = UploadStatus.Success;
					break;
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.Log($"Failed to upload log file. ({ex.Message})");
				}
			}

			result.Key = key;
			result.Status = status;

			return result;
		}

		private static async Task<string> SendLogFile(string filePath, LogUploadMetadataModel metadata)
		{
			var fileBytes = File.ReadAllBytes(filePath);
			var traceId = Guid.NewGuid();
			string response;

			// A fresh client with a new TraceId is built per attempt and disposed afterwards, and
			// it is given the 15-second timeout.
			using (var webClient = new WebClientExtended(uploadTimeout))
			{
				webClient.Headers.Add("TraceId", traceId.ToString());
				webClient.Headers.Add("Content-Type", "application/base64-gzip");
				webClient.Headers.Add("Metadata", JsonConvert.SerializeObject(metadata));

				var task = await webClient.UploadDataTaskAsync(uploadEndPoint, fileBytes);
				response = Encoding.UTF8.GetString(task);
			}

			return response;
		}
	}

	internal class UploadResult
	{
		public UploadStatus Status { get; internal set; }

		public string Key { get; internal set; }
	}

	[Serializable]
	public class LogUploadMetadataModel
	{
		public long PlayerId;
	}
}
