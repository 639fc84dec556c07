using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using TorbeRo.Client.S3;
using TorbeRo.S3Client.Data;
using LifecycleConfiguration = TorbeRo.S3Client.Data.LifecycleConfiguration;

namespace TorbeRo.S3Client.Data
{
    /// <summary>Lifecycle rules of a bucket.</summary>
    public class LifecycleConfiguration
    {
        public LifecycleConfiguration()
        {
            Rules = new List<LifecycleRule>();
        }

        public List<LifecycleRule> Rules { get; set; }

        public LifecycleConfiguration DeepClone()
        {
            // Each rule is cloned into a new list. Rules must not be null.
            return new LifecycleConfiguration { Rules = Rules.Select(r => r.Clone()).ToList() };
        }
    }

    /// <summary>One rule: objects under Prefix move to Glacier (Transition) or expire.</summary>
    public class LifecycleRule
    {
        public string ID { get; set; }

        public string Prefix { get; set; }

        public bool Enabled { get; set; }

        public LifecycleTransition Transition { get; set; }

        /// <summary>Days after which objects are deleted; 0 for never.</summary>
        public int ExpirationDays { get; set; }

        public LifecycleRule Clone()
        {
            // Transition gets a new instance, so changing the clone's transition leaves the source
            // rule alone.
            return new LifecycleRule
            {
                ID = ID,
                Prefix = Prefix,
                Enabled = Enabled,
                ExpirationDays = ExpirationDays,
                Transition = Transition == null ? null : new LifecycleTransition(Transition.Days, Transition.Date)
            };
        }
    }

    /// <summary>Move to Glacier after Days days or on Date.</summary>
    public class LifecycleTransition
    {
        public LifecycleTransition(int days, DateTime? date)
        {
            Days = days;
            Date = date;
        }

        public int Days { get; private set; }

        public DateTime? Date { get; private set; }
    }
}

namespace TorbeRo.S3Client
{
    /// <summary>Bucket requests of an S3 account that the storage object model has no member for.</summary>
    public class S3ApiClient
    {
        private readonly S3Server server;

        public S3ApiClient(S3Server server)
        {
            this.server = server;
        }

        private static void Check(ICancelable cancel)
        {
            // Cancellation is checked once, before the request. A request already sent runs to the
            // end.
            if (cancel != null && cancel.Cancelled)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>The bucket's rules (empty when it has none).</summary>
        public LifecycleConfiguration GetLifecycleConfiguration(string bucket, ICancelable cancel)
        {
            Check(cancel);
            var result = new LifecycleConfiguration();
            try
            {
                GetLifecycleConfigurationResponse response = server.Client.GetLifecycleConfiguration(new GetLifecycleConfigurationRequest { BucketName = bucket });
                if (response.Configuration != null && response.Configuration.Rules != null)
                {
                    foreach (Amazon.S3.Model.LifecycleRule rule in response.Configuration.Rules)
                    {
                        var item = new Data.LifecycleRule
                        {
                            ID = rule.Id,
                            Enabled = rule.Status == LifecycleRuleStatus.Enabled,
                            Prefix = GetPrefix(rule),
                            ExpirationDays = rule.Expiration == null ? 0 : rule.Expiration.Days
                        };
                        // Only the first transition is kept. Any further transitions of the rule
                        // are dropped.
                        Amazon.S3.Model.LifecycleTransition transition = rule.Transitions == null ? null : rule.Transitions.FirstOrDefault();
                        if (transition != null)
                        {
                            // A Date equal to default(DateTime) means no date was set, so the
                            // transition counts by Days.
                            item.Transition = new Data.LifecycleTransition(transition.Days, transition.Date != default(DateTime) ? (DateTime?)transition.Date : null);
                        }
                        result.Rules.Add(item);
                    }
                }
            }
            catch (AmazonS3Exception ex)
            {
                // NotFound gives back the empty result, as a bucket with no rules does. Every
                // other service error propagates.
                if (ex.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            return result;
        }

        private static string GetPrefix(Amazon.S3.Model.LifecycleRule rule)
        {
            // The filter's prefix predicate comes first. Rules without one fall back to the
            // rule-level Prefix. A missing prefix becomes an empty string.
            var prefixPredicate = rule.Filter == null ? null : rule.Filter.LifecycleFilterPredicate as LifecyclePrefixPredicate;
            if (prefixPredicate != null)
            {
                return prefixPredicate.Prefix ?? string.Empty;
            }
#pragma warning disable 618
            return rule.Prefix ?? string.Empty;
#pragma warning restore 618
        }

        public void PutLifecycleConfiguration(string bucket, LifecycleConfiguration configuration, ICancelable cancel)
        {
            Check(cancel);
            var rules = new List<Amazon.S3.Model.LifecycleRule>();
            // Counts only rules without an ID: IDs null, "x" and "" become "rule1", "x" and
            // "rule2".
            int number = 0;
            foreach (Data.LifecycleRule rule in configuration.Rules)
            {
                var item = new Amazon.S3.Model.LifecycleRule
                {
                    Id = string.IsNullOrEmpty(rule.ID) ? "rule" + (++number) : rule.ID,
                    Status = rule.Enabled ? LifecycleRuleStatus.Enabled : LifecycleRuleStatus.Disabled,
                    Filter = new LifecycleFilter { LifecycleFilterPredicate = new LifecyclePrefixPredicate { Prefix = rule.Prefix ?? string.Empty } }
                };
                if (rule.Transition != null)
                {
                    var transition = new Amazon.S3.Model.LifecycleTransition { StorageClass = S3StorageClass.Glacier };
                    // A Date takes precedence, and Days is not sent when a date is set.
                    if (rule.Transition.Date.HasValue)
                    {
                        transition.Date = rule.Transition.Date.Value;
                    }
                    else
                    {
                        transition.Days = rule.Transition.Days;
                    }
                    item.Transitions = new List<Amazon.S3.Model.LifecycleTransition> { transition };
                }
                // Zero or negative days send no expiration.
                if (rule.ExpirationDays > 0)
                {
                    item.Expiration = new LifecycleRuleExpiration { Days = rule.ExpirationDays };
                }
                rules.Add(item);
            }
            // Replaces the bucket's whole configuration with these rules. Configuration must not
            // be null, or the loop above throws.
            server.Client.PutLifecycleConfiguration(new PutLifecycleConfigurationRequest
            {
                BucketName = bucket,
                Configuration = new Amazon.S3.Model.LifecycleConfiguration { Rules = rules }
            });
        }

        public void DeleteLifecycleConfiguration(string bucket, ICancelable cancel)
        {
            Check(cancel);
            server.Client.DeleteLifecycleConfiguration(new DeleteLifecycleConfigurationRequest { BucketName = bucket });
        }
    }

    public static class S3ClientFactory
    {
        /// <summary>The bucket request client of an S3 account's storage client.</summary>
        public static S3ApiClient Create(CloudClient server)
        {
            // Only S3 accounts have lifecycle rules. Any other client throws
            // NotSupportedException.
            var s3 = server as S3Server;
            if (s3 == null)
            {
                throw new NotSupportedException("Lifecycle rules need an S3 account");
            }
            return new S3ApiClient(s3);
        }
    }
}

namespace TorbeRo.S3Client.Exceptions
{
    /// <summary>An object is not in the state an operation expects.</summary>
    public class InvalidObjectStateException : Exception
    {
        public InvalidObjectStateException(string message)
            : base(message)
        {
        }
    }
}
