/*
 * Part of a choice type in which each select method stores one request value and makes that
 * alternative the selected one. Every select method assigns its argument to the matching backing
 * field and sets that alternative's flag to true. It then sets the flag of every other alternative
 * in its list to false, so after the call exactly one of those flags is true. The is...Selected
 * methods only read a flag, so callers can find out which request the choice carries before
 * reading its value. Only flags are reset; values of alternatives that lose the selection stay in
 * their fields. The attributes mark the class for the org.bn coders as an ASN.1 CHOICE named
 * ConfirmedServiceRequest.
 */
using org.bn;
using org.bn.attributes;
using org.bn.coders;
namespace MMS_ASN1_Model
{
	[ASN1PreparedElement]
	[ASN1Choice(Name="ConfirmedServiceRequest")]
	public partial class ConfirmedServiceRequest : IASN1PreparedElement
	{

		#region storeDomainContent
		/// <summary>
		/// Makes storeDomainContent the active alternative. The argument goes into
		/// storeDomainContent_, and then every other listed alternative is deselected. Calling it
		/// twice just replaces the stored value and leaves the flag true.
		/// </summary>
		public void selectStoreDomainContent(StoreDomainContent_Request val)
		{
			// The argument is stored with no null check, so a null request still ends up as the
			// selected alternative, because the flag below is set either way.
			storeDomainContent_ = val;
			// This flag is set before the clearing assignments. It survives them only because
			// storeDomainContent_selected is left out of the list below.
			storeDomainContent_selected = true;
			
			// Clearing every sibling flag keeps the choice single-valued. For example, if read was
			// selected earlier, read_selected becomes false here but read_ keeps its old object.
			// Callers therefore have to test the flags, not whether a field is non-null.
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
			// The order of the clearing assignments has no effect on the result. What matters is
			// that every alternative except this one appears; if one were left out, two flags
			// could both be true after switching.
			changeAccessControl_selected = false;
		}
		#endregion
		#region deleteDomain
		/// <summary>
		/// Reads the deleteDomain flag. It is true only after selectDeleteDomain and until any
		/// other select method in this class clears it.
		/// </summary>
		public bool isDeleteDomainSelected()
		{
			return deleteDomain_selected;
		}
		
		/// <summary>
		/// Makes deleteDomain the active alternative. It follows the same store, set, then clear
		/// sequence as the other selectors, so the most recent select call decides which request
		/// the choice holds.
		/// </summary>
		public void selectDeleteDomain(DeleteDomain_Request val)
		{
			// Any earlier DeleteDomain_Request is overwritten here, even if the flag was already
			// true.
			deleteDomain_ = val;
			// Set to true here; the following assignments clear every other alternative but not
			// this one.
			deleteDomain_selected = true;
			
			// From here on each listed flag is forced to false. The list includes
			// storeDomainContent_selected and leaves out deleteDomain_selected, the reverse of the
			// list in selectStoreDomainContent.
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
			// This is where a storeDomainContent selection made earlier is dropped. Its stored
			// value stays in storeDomainContent_ but is no longer reported as selected.
			storeDomainContent_selected = false;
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
		#endregion
		#region getDomainAttributes
		/// <summary>
		/// Reads the getDomainAttributes flag. It reflects the most recent select call on this
		/// object, not whether getDomainAttributes_ holds a value.
		/// </summary>
		public bool isGetDomainAttributesSelected()
		{
			return getDomainAttributes_selected;
		}
		
		/// <summary>
		/// Makes getDomainAttributes the active alternative by storing the request and then turning
		/// off every other alternative's flag.
		/// </summary>
		public void selectGetDomainAttributes(GetDomainAttributes_Request val)
		{
			// Stored as given; null is not rejected, so a null request can still be the selected
			// alternative.
			getDomainAttributes_ = val;
			getDomainAttributes_selected = true;
			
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
			// Both domain alternatives handled earlier, storeDomainContent and deleteDomain, are
			// cleared next to each other here. For example, selectDeleteDomain followed by this
			// call leaves deleteDomain_selected false and getDomainAttributes_selected true.
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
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
		#endregion
		#region createProgramInvocation
		/// <summary>
		/// Reads the createProgramInvocation flag. It stays true only until another select method
		/// on this object runs.
		/// </summary>
		public bool isCreateProgramInvocationSelected()
		{
			return createProgramInvocation_selected;
		}
		
		/// <summary>
		/// Makes createProgramInvocation the active alternative. The value is written first and the
		/// flags are adjusted afterwards, so both are settled when the method returns.
		/// </summary>
		public void selectCreateProgramInvocation(CreateProgramInvocation_Request val)
		{
			// Replaces any earlier CreateProgramInvocation_Request held by this object.
			createProgramInvocation_ = val;
			createProgramInvocation_selected = true;
			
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
			// deleteProgramInvocation_selected is cleared here, so switching from a delete request
			// to a create request leaves only the create flag true.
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
		#endregion
		#region deleteProgramInvocation
		/// <summary>
		/// Reads the deleteProgramInvocation flag, which selectDeleteProgramInvocation sets and
		/// every other select method shown here clears.
		/// </summary>
		public bool isDeleteProgramInvocationSelected()
		{
			return deleteProgramInvocation_selected;
		}
		
		/// <summary>
		/// Makes deleteProgramInvocation the active alternative and deselects all of the others,
		/// including createProgramInvocation.
		/// </summary>
		public void selectDeleteProgramInvocation(DeleteProgramInvocation_Request val)
		{
			deleteProgramInvocation_ = val;
			// The flag is set after the value is assigned. The clearing list below leaves this
			// flag out, so it remains true.
			deleteProgramInvocation_selected = true;
			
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
			// This clears a previous createProgramInvocation selection, so one object never
			// reports both a create and a delete request at once.
			createProgramInvocation_selected = false;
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
		#endregion
		#region start
		/// <summary>
		/// Reads the start flag. For example, after selectStart and then selectStop it returns
		/// false, because selectStop clears start_selected.
		/// </summary>
		public bool isStartSelected()
		{
			return start_selected;
		}
		
		/// <summary>
		/// Makes start the active alternative by storing the Start_Request and deselecting every
		/// other alternative, including the related stop, resume, reset and kill flags.
		/// </summary>
		public void selectStart(Start_Request val)
		{
			// Overwrites any earlier Start_Request; a previous value is not combined with the new
			// one.
			start_ = val;
			start_selected = true;
			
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
			// The program-invocation alternatives on both sides of start are cleared:
			// createProgramInvocation and deleteProgramInvocation here, then stop, resume, reset
			// and kill just below.
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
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
		#endregion
		#region stop
		/// <summary>
		/// Reads the stop flag. It stays false unless selectStop was the most recent select call on
		/// this object.
		/// </summary>
		public bool isStopSelected()
		{
			return stop_selected;
		}
		
		/// <summary>
		/// Makes stop the active alternative. It uses the same single-selection pattern, so the
		/// last select method called decides what the choice carries.
		/// </summary>
		public void selectStop(Stop_Request val)
		{
			// The Stop_Request is kept as given. A null argument is stored and still marked as
			// selected.
			stop_ = val;
			stop_selected = true;
			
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
			// Here a prior start selection is undone. After selectStart then selectStop,
			// start_selected is false, while start_ still holds the Start_Request from the first
			// call.
			start_selected = false;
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
		#endregion
		#region resume
		/// <summary>
		/// Reads the resume flag. It is true only between a selectResume call and the next select
		/// call of any other alternative.
		/// </summary>
		public bool isResumeSelected()
		{
			return resume_selected;
		}
		
		/// <summary>
		/// Makes resume the active alternative by storing the request and clearing every other flag
		/// in the list.
		/// </summary>
		public void selectResume(Resume_Request val)
		{
			// Replaces any resume request already stored.
			resume_ = val;
			resume_selected = true;
			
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
			// start and stop are both cleared here, so resuming after either of them leaves resume
			// as the only selected alternative.
			start_selected = false;
			stop_selected = false;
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
		#endregion
		#region reset
		/// <summary>
		/// Reads the reset flag. Like the other flags, it is false until selectReset is called.
		/// </summary>
		public bool isResetSelected()
		{
			return reset_selected;
		}
		
		/// <summary>
		/// Makes reset the active alternative. It keeps the rule that exactly one of the listed
		/// flags is true after the call.
		/// </summary>
		public void selectReset(Reset_Request val)
		{
			reset_ = val;
			// Set after the value is stored. This flag is not in the clearing list below, so it is
			// not immediately undone.
			reset_selected = true;
			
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
			// The resume flag is cleared alongside start and stop, so a reset request replaces any
			// of those earlier program-invocation selections.
			resume_selected = false;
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
		#endregion
		#region kill
		/// <summary>
		/// Reads the kill flag. It returns true only while kill is the selected alternative, and
		/// every select method in this class clears it.
		/// </summary>
		public bool isKillSelected()
		{
			// The value is a plain boolean read; it says nothing about whether kill_ holds a
			// request object.
			return kill_selected;
		}
		#endregion
	}
}
