/*
 * Builds a response that holds a single chosen alternative out of many service results. The
 * alternatives here are event-notification acknowledgement, the two alarm summaries and the
 * journal services, plus a flag query for the capability list. Each alternative pairs a value
 * field with a boolean flag. An isXSelected method only reads its flag, and a selectX method
 * stores the value, sets its own flag and then writes false to each other flag it names. The flags
 * and value fields are shared across this partial class, so each select call here replaces
 * whatever alternative was chosen before, whichever method chose it.
 */
using org.bn.attributes;
using org.bn;
using org.bn.coders;
namespace MMS_ASN1_Model
{
	public partial class ConfirmedServiceResponse : IASN1PreparedElement
	{
		/// <summary>
		/// Makes the acknowledge-event-notification response the chosen alternative. The argument
		/// is stored as given, with no null check, so passing null still leaves this alternative
		/// flagged as selected with a null value.
		/// </summary>
		public void selectAcknowledgeEventNotification(MMS_ASN1_Model.AcknowledgeEventNotification_Response val)
		{
			// Only this alternative's value field is written. The value fields of the other
			// alternatives keep whatever they held, so an object stored by an earlier select stays
			// referenced and is ignored only because its flag is now false.
			acknowledgeEventNotification_ = val;
			// The own flag is set before the run of clears, and the run never names this flag, so
			// it stays true. After the call, exactly one flag among those this method touches is
			// true.
			acknowledgeEventNotification_selected = true;
			// From here every assignment writes false to a different field, so their order has no
			// effect. A flag left out of this run would stay true if it had been set before, and
			// then two is methods would both report true. A new alternative therefore needs its
			// flag added to the run in every select method.
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			// In this method the run goes straight from the event-enrollment flags to the
			// alarm-summary flags, because the acknowledge-event-notification flag, which sits
			// between them in the other select methods, is the one being set.
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			// This is the last clear, and nothing is returned. The caller sees the outcome only
			// through the is methods, for example isGetAlarmSummarySelected now returns false even
			// if getAlarmSummary_ still holds an object.
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Reports whether the alarm-summary response is the current alternative by returning its
		/// flag alone. It does not look at getAlarmSummary_, which may be null while the flag is
		/// true, or non-null while the flag is false after another alternative was selected.
		/// </summary>
		public bool isGetAlarmSummarySelected()
		{
			return this.getAlarmSummary_selected;
		}
		
		/// <summary>
		/// Switches the chosen alternative to the alarm-summary response. For example, if
		/// selectAcknowledgeEventNotification(a) ran first, then after selectGetAlarmSummary(s)
		/// isGetAlarmSummarySelected returns true, the acknowledge flag is false, and
		/// acknowledgeEventNotification_ still refers to a.
		/// </summary>
		public void selectGetAlarmSummary(MMS_ASN1_Model.GetAlarmSummary_Response val)
		{
			getAlarmSummary_ = val;
			// The flag is set true after the value is stored, and neither step can fail, so
			// callers see no moment where the flag is true and the value is missing.
			getAlarmSummary_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			// Here the acknowledge-event-notification flag is cleared, while
			// getAlarmSummary_selected is left out of the run because this method has just set it.
			// Each select method's list differs from the others only in which single flag it
			// omits.
			acknowledgeEventNotification_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Returns only the flag of the alarm-enrollment-summary alternative. A true result means
		/// the last select call in the group was selectGetAlarmEnrollmentSummary, given that every
		/// select method shown writes false to this flag unless it is its own.
		/// </summary>
		public bool isGetAlarmEnrollmentSummarySelected()
		{
			return this.getAlarmEnrollmentSummary_selected;
		}
		
		/// <summary>
		/// Chooses the alarm-enrollment-summary response as the single alternative. Calling it
		/// twice with different values keeps the second value, and the flag stays true. A repeated
		/// call is harmless because the clears only write false to other flags.
		/// </summary>
		public void selectGetAlarmEnrollmentSummary(MMS_ASN1_Model.GetAlarmEnrollmentSummary_Response val)
		{
			getAlarmEnrollmentSummary_ = val;
			getAlarmEnrollmentSummary_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			// Clearing the alarm-summary flag here, and this method's flag in
			// selectGetAlarmSummary, stops the two summary alternatives from being flagged
			// together, even when they are chosen one after the other.
			getAlarmSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Reads the read-journal flag. Because select methods overwrite flags but not the value
		/// fields of other alternatives, testing this flag, rather than checking readJournal_ for
		/// null, is what tells whether the read-journal response is current.
		/// </summary>
		public bool isReadJournalSelected()
		{
			return this.readJournal_selected;
		}
		
		/// <summary>
		/// Makes the read-journal response the chosen alternative. For example, after
		/// selectReadJournal(r) followed by selectWriteJournal(w), isReadJournalSelected returns
		/// false and isWriteJournalSelected returns true, while readJournal_ still refers to r.
		/// </summary>
		public void selectReadJournal(MMS_ASN1_Model.ReadJournal_Response val)
		{
			readJournal_ = val;
			readJournal_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			// The run skips readJournal_selected, which this method set, and continues with the
			// other journal flags. Clearing them keeps one journal service flagged at a time.
			getAlarmEnrollmentSummary_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Returns the write-journal flag. It is true only after selectWriteJournal, and stays true
		/// until another select method in this group clears it.
		/// </summary>
		public bool isWriteJournalSelected()
		{
			return this.writeJournal_selected;
		}
		
		/// <summary>
		/// Chooses the write-journal response. Like the other select methods, it stores the
		/// argument as given, including null, and ends with only its own flag set among those it
		/// names.
		/// </summary>
		public void selectWriteJournal(MMS_ASN1_Model.WriteJournal_Response val)
		{
			writeJournal_ = val;
			writeJournal_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			// The read-journal flag is cleared here, so a read-journal result chosen earlier is no
			// longer reported once a write-journal result replaces it.
			readJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Reads the initialize-journal flag alone, without checking initializeJournal_.
		/// </summary>
		public bool isInitializeJournalSelected()
		{
			return this.initializeJournal_selected;
		}
		
		/// <summary>
		/// Makes the initialize-journal response the single chosen alternative, storing the
		/// argument without checks and clearing the other flags listed below.
		/// </summary>
		public void selectInitializeJournal(MMS_ASN1_Model.InitializeJournal_Response val)
		{
			initializeJournal_ = val;
			initializeJournal_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			// The read-journal and write-journal flags are both cleared, and the run then jumps to
			// report-journal-status, leaving out this method's own flag.
			writeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Reports whether the report-journal-status response is the current alternative. It
		/// returns the stored flag and computes nothing else.
		/// </summary>
		public bool isReportJournalStatusSelected()
		{
			return this.reportJournalStatus_selected;
		}
		
		/// <summary>
		/// Switches the chosen alternative to the report-journal-status response. If this is called
		/// after selectInitializeJournal(i), isInitializeJournalSelected turns false while
		/// initializeJournal_ keeps i.
		/// </summary>
		public void selectReportJournalStatus(MMS_ASN1_Model.ReportJournalStatus_Response val)
		{
			reportJournalStatus_ = val;
			reportJournalStatus_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			// The initialize-journal flag is cleared here, the one step that makes a
			// report-journal-status choice replace an earlier initialize-journal choice.
			initializeJournal_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Returns the create-journal flag, which is true only after selectCreateJournal until
		/// another select in this group runs.
		/// </summary>
		public bool isCreateJournalSelected()
		{
			return this.createJournal_selected;
		}
		
		/// <summary>
		/// Chooses the create-journal response as the one alternative. The value is stored as
		/// passed, and only flags are reset, not the other value fields.
		/// </summary>
		public void selectCreateJournal(MMS_ASN1_Model.CreateJournal_Response val)
		{
			createJournal_ = val;
			createJournal_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			// The report-journal-status flag is cleared. The run then goes on to delete-journal,
			// leaving out create-journal, which this method has just set.
			reportJournalStatus_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Reads the delete-journal flag. A caller that branches on these is methods should expect
		/// at most one of them to return true after any select call shown here.
		/// </summary>
		public bool isDeleteJournalSelected()
		{
			return this.deleteJournal_selected;
		}
		
		/// <summary>
		/// Makes the delete-journal response the chosen alternative, with the same steps as the
		/// other select methods: store the value, set its own flag, then clear each other listed
		/// flag.
		/// </summary>
		public void selectDeleteJournal(MMS_ASN1_Model.DeleteJournal_Response val)
		{
			deleteJournal_ = val;
			deleteJournal_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			// Clearing the create-journal flag here means that choosing delete-journal after
			// create-journal leaves only the delete-journal alternative flagged.
			createJournal_selected = false;
			// The capability-list flag is cleared by each select method in this group, so
			// isGetCapabilityListSelected returns false after any of them runs.
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}
		
		/// <summary>
		/// Returns the capability-list flag without reading any value field. The select methods
		/// shown can only make this flag false. It becomes true only through code that sets
		/// getCapabilityList_selected directly.
		/// </summary>
		public bool isGetCapabilityListSelected()
		{
			return this.getCapabilityList_selected;
		}
	}
}
