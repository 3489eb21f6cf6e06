using org.bn;
using org.bn.coders;

namespace MMS_ASN1_Model
{
	public partial class ConfirmedServiceResponse : IASN1PreparedElement
	{
		// The value of each alternative and its selection flag, set by the select methods.
		private bool status_selected = false;
		private bool getNameList_selected = false;
		private bool identify_selected = false;
		private bool rename_selected = false;
		private bool read_selected = false;
		private bool write_selected = false;
		private bool getVariableAccessAttributes_selected = false;
		private bool defineNamedVariable_selected = false;
		private DefineScatteredAccess_Response defineScatteredAccess_;
		private bool defineScatteredAccess_selected = false;
		private GetScatteredAccessAttributes_Response getScatteredAccessAttributes_;
		private bool getScatteredAccessAttributes_selected = false;
		private DeleteVariableAccess_Response deleteVariableAccess_;
		private bool deleteVariableAccess_selected = false;
		private DefineNamedVariableList_Response defineNamedVariableList_;
		private bool defineNamedVariableList_selected = false;
		private GetNamedVariableListAttributes_Response getNamedVariableListAttributes_;
		private bool getNamedVariableListAttributes_selected = false;
		private DeleteNamedVariableList_Response deleteNamedVariableList_;
		private bool deleteNamedVariableList_selected = false;
		private DefineNamedType_Response defineNamedType_;
		private bool defineNamedType_selected = false;
		private GetNamedTypeAttributes_Response getNamedTypeAttributes_;
		private bool getNamedTypeAttributes_selected = false;
		private DeleteNamedType_Response deleteNamedType_;
		private bool deleteNamedType_selected = false;
		private Input_Response input_;
		private bool input_selected = false;
		private Output_Response output_;
		private bool output_selected = false;
		private TakeControl_Response takeControl_;
		private bool takeControl_selected = false;
		private RelinquishControl_Response relinquishControl_;
		private bool relinquishControl_selected = false;
		private DefineSemaphore_Response defineSemaphore_;
		private bool defineSemaphore_selected = false;
		private DeleteSemaphore_Response deleteSemaphore_;
		private bool deleteSemaphore_selected = false;
		private ReportSemaphoreStatus_Response reportSemaphoreStatus_;
		private bool reportSemaphoreStatus_selected = false;
		private ReportPoolSemaphoreStatus_Response reportPoolSemaphoreStatus_;
		private bool reportPoolSemaphoreStatus_selected = false;
		private ReportSemaphoreEntryStatus_Response reportSemaphoreEntryStatus_;
		private bool reportSemaphoreEntryStatus_selected = false;
		private InitiateDownloadSequence_Response initiateDownloadSequence_;
		private bool initiateDownloadSequence_selected = false;
		private DownloadSegment_Response downloadSegment_;
		private bool downloadSegment_selected = false;
		private TerminateDownloadSequence_Response terminateDownloadSequence_;
		private bool terminateDownloadSequence_selected = false;
		private InitiateUploadSequence_Response initiateUploadSequence_;
		private bool initiateUploadSequence_selected = false;
		private UploadSegment_Response uploadSegment_;
		private bool uploadSegment_selected = false;
		private TerminateUploadSequence_Response terminateUploadSequence_;
		private bool terminateUploadSequence_selected = false;
		private RequestDomainDownload_Response requestDomainDownload_;
		private bool requestDomainDownload_selected = false;
		private RequestDomainUpload_Response requestDomainUpload_;
		private bool requestDomainUpload_selected = false;
		private LoadDomainContent_Response loadDomainContent_;
		private bool loadDomainContent_selected = false;
		private StoreDomainContent_Response storeDomainContent_;
		private bool storeDomainContent_selected = false;
		private DeleteDomain_Response deleteDomain_;
		private bool deleteDomain_selected = false;
		private GetDomainAttributes_Response getDomainAttributes_;
		private bool getDomainAttributes_selected = false;
		private CreateProgramInvocation_Response createProgramInvocation_;
		private bool createProgramInvocation_selected = false;
		private DeleteProgramInvocation_Response deleteProgramInvocation_;
		private bool deleteProgramInvocation_selected = false;
		private Start_Response start_;
		private bool start_selected = false;
		private Stop_Response stop_;
		private bool stop_selected = false;
		private Resume_Response resume_;
		private bool resume_selected = false;
		private Reset_Response reset_;
		private bool reset_selected = false;
		private bool kill_selected = false;
		private bool getProgramInvocationAttributes_selected = false;
		private bool obtainFile_selected = false;
		private bool defineEventCondition_selected = false;
		private bool deleteEventCondition_selected = false;
		private bool getEventConditionAttributes_selected = false;
		private bool reportEventConditionStatus_selected = false;
		private bool alterEventConditionMonitoring_selected = false;
		private bool triggerEvent_selected = false;
		private DefineEventAction_Response defineEventAction_;
		private bool defineEventAction_selected = false;
		private DeleteEventAction_Response deleteEventAction_;
		private bool deleteEventAction_selected = false;
		private GetEventActionAttributes_Response getEventActionAttributes_;
		private bool getEventActionAttributes_selected = false;
		private ReportEventActionStatus_Response reportEventActionStatus_;
		private bool reportEventActionStatus_selected = false;
		private DefineEventEnrollment_Response defineEventEnrollment_;
		private bool defineEventEnrollment_selected = false;
		private DeleteEventEnrollment_Response deleteEventEnrollment_;
		private bool deleteEventEnrollment_selected = false;
		private AlterEventEnrollment_Response alterEventEnrollment_;
		private bool alterEventEnrollment_selected = false;
		private ReportEventEnrollmentStatus_Response reportEventEnrollmentStatus_;
		private bool reportEventEnrollmentStatus_selected = false;
		private GetEventEnrollmentAttributes_Response getEventEnrollmentAttributes_;
		private bool getEventEnrollmentAttributes_selected = false;
		private AcknowledgeEventNotification_Response acknowledgeEventNotification_;
		private bool acknowledgeEventNotification_selected = false;
		private GetAlarmSummary_Response getAlarmSummary_;
		private bool getAlarmSummary_selected = false;
		private GetAlarmEnrollmentSummary_Response getAlarmEnrollmentSummary_;
		private bool getAlarmEnrollmentSummary_selected = false;
		private ReadJournal_Response readJournal_;
		private bool readJournal_selected = false;
		private WriteJournal_Response writeJournal_;
		private bool writeJournal_selected = false;
		private InitializeJournal_Response initializeJournal_;
		private bool initializeJournal_selected = false;
		private ReportJournalStatus_Response reportJournalStatus_;
		private bool reportJournalStatus_selected = false;
		private CreateJournal_Response createJournal_;
		private bool createJournal_selected = false;
		private DeleteJournal_Response deleteJournal_;
		private bool deleteJournal_selected = false;
		private bool getCapabilityList_selected = false;
		private bool fileOpen_selected = false;
		private bool fileRead_selected = false;
		private bool fileClose_selected = false;
		private bool fileRename_selected = false;
		private bool fileDelete_selected = false;
		private bool fileDirectory_selected = false;
		private bool additionalService_selected = false;
		private bool getDataExchangeAttributes_selected = false;
		private bool exchangeData_selected = false;
		private bool defineAccessControlList_selected = false;
		private bool getAccessControlListAttributes_selected = false;
		private bool reportAccessControlledObjects_selected = false;
		private bool deleteAccessControlList_selected = false;
		private bool changeAccessControl_selected = false;

		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ConfirmedServiceResponse));

		public void initWithDefaults()
		{
		}

		public IASN1PreparedElementData PreparedData
		{
			get
			{
				return preparedData;
			}
		}
	}
}
