/*
 * Builds the multi-line summary for the compression and encryption step: an indented encryption
 * on/off line, the algorithm from cmbAlgorithm when encryption is on, an indented compression
 * line, then UseSSE and UseRRS items only when those flags are set.
 */
using System.Text;
using Properties = TorbeRo.Backup.Console.Properties;

public class CompressionEncryptionStep : TorbeRo.Backup.Console.Wizard.BackupDatabase.CompressionAndEncryption
	{
		public override string SummaryText
		{
			get
			{
				var summary = new StringBuilder();

				summary.AppendLine(Properties.Resources.strCompressionEncryptionSummary);
				summary.Append(Localization.ResourceKeys.SummaryIndent());
				summary.AppendFormat(Properties.Resources.strEncryption, SizeFormatter.LocalizeBoolean(EncryptionIsEnabled));
				summary.AppendLine();

				if (EncryptionIsEnabled)
				{
					summary.AppendFormat(Localization.ResourceKeys.SummaryValueFormat(), Properties.Resources.strEncryptionAlgorithm, cmbAlgorithm.Text);
					summary.AppendLine();
				}
				
				summary.Append(Localization.ResourceKeys.SummaryIndent());
				summary.AppendFormat(Properties.Resources.strCompressionSummary, SizeFormatter.LocalizeBoolean(CompressionIsEnabled));
				summary.AppendLine();

				// With encryption off and both flags clear, the result is just the header line and
				// the two indented on/off lines.
				if (UseSSE)
				{
					summary.AppendFormat(Localization.ResourceKeys.SummaryItemFormat(), Properties.Resources.summaryUseServerSideEncryption);
					summary.AppendLine();
				}

				if (UseRRS)
				{
					summary.AppendFormat(Localization.ResourceKeys.SummaryItemFormat(), Properties.Resources.strUseReducedRedundancyStorage);
					summary.AppendLine();
				}

				return summary.ToString();
			}
		}
	}
